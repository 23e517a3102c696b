/*
 * Counts the number shown on an NGUI label from one integer to another over a set time, rewriting
 * the text through a format string. PlayTweenAsync returns a cold observable. Each subscription
 * stops any tween already running on this component, drives the label from ObservableTween.Timer,
 * and stores the handle in tweenDisposable so the next play or OnDestroy can stop it.
 */
using System;
using UniRx;
using UnityEngine;

public class NumberLabelTweener : MonoBehaviour
{
    public UILabel label;

    IDisposable tweenDisposable;

    /// <summary>
    /// Unity calls Reset in the Editor when the component is added or reset, filling label from the
    /// same GameObject.
    /// </summary>
    void Reset()
    {
        label = GetComponent<UILabel>();
    }

    void OnDestroy()
    {
        if (tweenDisposable == null) return;
        tweenDisposable.Dispose();
    }

    public IObservable<Unit> PlayTweenAsync(
        string format,
        float duration,
        int from,
        int to)
    {
        return new PlayTweenObservable(
            this,
            format,
            duration,
            from,
            to);
    }

    class PlayTweenObservable : IObservable<Unit>
    {
        readonly NumberLabelTweener parent;
        readonly string format;
        readonly float duration;
        readonly int from;
        readonly int to;

        public PlayTweenObservable(
            NumberLabelTweener parent,
            string format,
            float duration,
            int from,
            int to)
        {
            this.parent = parent;
            this.format = format;
            this.duration = duration;
            this.from = from;
            this.to = to;
        }

        public IDisposable Subscribe(IObserver<Unit> observer)
        {
            if (parent.tweenDisposable != null) parent.tweenDisposable.Dispose();
            // Example: with from 0, to 200 and t 0.25, Lerp gives 50 and the label shows
            // string.Format(format, 50). DistinctUntilChanged skips frames whose rounded value has
            // not changed. The observer receives no values, only the error or the completion.
            var tweenDisposable = ObservableTween.Timer(duration)
                .Select(t => Mathf.RoundToInt(Mathf.Lerp(from, to, t)))
                .DistinctUntilChanged()
                .Subscribe(x =>
                {
                    parent.label.text = string.Format(format, x);
                }, observer.OnError, observer.OnCompleted);
            parent.tweenDisposable = tweenDisposable;
            return tweenDisposable;
        }
    }
}
