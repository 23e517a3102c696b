// Stand-in for UniRx: UniRx.Operators base classes for hand-written observables.
using System;

namespace UniRx.Operators
{
    public abstract class OperatorObservableBase<T> : IObservable<T>
    {
        // Everything runs on the loop's thread here, so the flag changes nothing.
        protected OperatorObservableBase(bool isRequiredSubscribeOnCurrentThread) { }

        // Hands SubscribeCore a cancel handle that disposes what SubscribeCore returns.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = new SingleAssignmentDisposable();
            subscription.Disposable = SubscribeCore(observer, subscription);
            return subscription;
        }

        protected abstract IDisposable SubscribeCore(IObserver<T> observer, IDisposable cancel);
    }

    public abstract class OperatorObserverBase<TSource, TResult> : IObserver<TSource>, IDisposable
    {
        protected IObserver<TResult> observer;
        IDisposable cancel;

        protected OperatorObserverBase(IObserver<TResult> observer, IDisposable cancel)
        {
            this.observer = observer;
            this.cancel = cancel;
        }

        public abstract void OnNext(TSource value);
        public abstract void OnError(Exception error);
        public abstract void OnCompleted();

        // Detaches the downstream observer and disposes the subscription.
        public void Dispose()
        {
            observer = Silent.Instance;
            var c = cancel;
            cancel = null;
            c?.Dispose();
        }

        sealed class Silent : IObserver<TResult>
        {
            public static readonly Silent Instance = new Silent();
            public void OnNext(TResult value) { }
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
