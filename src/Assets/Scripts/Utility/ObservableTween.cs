/*
 * Produces a progress value on each rendered frame until a set duration has passed, using unscaled
 * time so Time.timeScale does not slow it. Each subscription builds a Timer that emits 0 at once.
 * It then advances t on every EveryUpdate tick and finishes by emitting 1 and completing.
 */
using System;
using UniRx;
using UnityEngine;

public static class ObservableTween
{
    public static IObservable<float> Timer(
        float duration,
        float from = 0f,
        float to = 1f)
    {
        return new TimerObservable(
            duration, from, to);
    }

    class TimerObservable : IObservable<float>
    {
        readonly float duration;
        readonly float from;
        readonly float to;

        public TimerObservable(
            float duration,
            float from,
            float to)
        {
            this.duration = duration;
            this.from = from;
            this.to = to;
        }

        public IDisposable Subscribe(IObserver<float> observer)
        {
            return new Timer(this, observer).Run();
        }

        class Timer : IObserver<long>
        {
            readonly TimerObservable parent;
            readonly IObserver<float> observer;

            /// <summary>
            /// t starts at from and grows each frame by the share of duration that the frame took.
            /// </summary>
            float t;

            public Timer(TimerObservable parent, IObserver<float> observer)
            {
                this.parent = parent;
                this.observer = observer;
            }

            public IDisposable Run()
            {
                observer.OnNext(0f);
                t = parent.from;
                return Observable.EveryUpdate().Subscribe(this);
            }

            public void OnNext(long value)
            {
                // Example: a duration of 0.5 with frames of 1/60 s adds about 0.033 per frame, so
                // t reaches 1 after about 30 frames. A zero duration makes the step infinite, so
                // the first frame ends the run.
                t += Time.unscaledDeltaTime / parent.duration;
                if (t < parent.to)
                {
                    observer.OnNext(t);
                }
                else
                {
                    // The last value is 1 rather than t, so subscribers end on the exact end
                    // value.
                    observer.OnNext(1f);
                    observer.OnCompleted();
                }
            }

            public void OnError(Exception error)
            {
                observer.OnError(error);
            }

            public void OnCompleted()
            {
            }
        }
    }
}
