/*
 * Wraps one run of an NGUI UITweener as an observable that emits a single Unit and completes when
 * the tween reports finishing. Subscribing hooks onFinished through AsObservable and then starts
 * the tween in the requested direction. Disposing the returned handle removes that hook. Nothing
 * plays until someone subscribes, and each subscription plays the tween again.
 */
using System;
using UniRx;
using UniRx.Operators;

public static class NguiTweenExtensions
{
    public static IObservable<Unit> PlayAsync(this UITweener tweener, bool forward)
    {
        return new PlayObservable(tweener, forward);
    }

    public static IObservable<Unit> PlayForwardAsync(this UITweener tweener)
    {
        return new PlayObservable(tweener, forward: true);
    }

    public static IObservable<Unit> PlayReverseAsync(this UITweener tweener)
    {
        return new PlayObservable(tweener, forward: false);
    }

    class PlayObservable : OperatorObservableBase<Unit>
    {
        readonly UITweener tweener;
        readonly bool forward;

        public PlayObservable(UITweener tweener, bool forward) : base(true)
        {
            this.tweener = tweener;
            this.forward = forward;
        }

        protected override IDisposable SubscribeCore(IObserver<Unit> observer, IDisposable cancel)
        {
            // The finish hook is attached before Play, so a finish raised while the tween starts
            // is still seen.
            var editDelegate = tweener.onFinished.AsObservable().Subscribe(new Play(observer, cancel));
            tweener.Play(forward);
            return editDelegate;
        }

        class Play : OperatorObserverBase<Unit, Unit>
        {
            /// <summary>
            /// Guards against a second finish reaching the observer after it has already completed.
            /// </summary>
            bool published;

            public Play(IObserver<Unit> observer, IDisposable cancel)
                : base(observer, cancel)
            {
            }

            public override void OnNext(Unit value)
            {
                if (published)
                {
                    return;
                }

                published = true;

                observer.OnNext(Unit.Default);
                try
                {
                    this.observer.OnCompleted();
                }
                finally
                {
                    // Dispose releases the subscription, which removes this EventDelegate from
                    // onFinished so the list does not grow across plays.
                    Dispose();
                }
            }

            public override void OnError(Exception error)
            {
                try
                {
                    this.observer.OnError(error);
                }
                finally
                {
                    Dispose();
                }
            }

            /// <summary>
            /// Completion of the hook source is ignored; only a finish event ends the sequence.
            /// </summary>
            public override void OnCompleted()
            {
            }
        }
    }
}
