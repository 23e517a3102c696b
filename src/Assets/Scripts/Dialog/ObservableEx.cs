using System;
using UniRx;

/// <summary>
/// UniRx に無いファクトリ
/// </summary>
public static class ObservableEx
{
    /// <summary>
    /// 購読時にリソースを作り、購読の終了かシーケンスの終了でリソースを破棄する
    /// </summary>
    public static IObservable<T> Using<TResource, T>(Func<TResource> resourceFactory, Func<TResource, IObservable<T>> observableFactory)
        where TResource : IDisposable
    {
        return new UsingObservable<TResource, T>(resourceFactory, observableFactory);
    }

    class UsingObservable<TResource, T> : IObservable<T>
        where TResource : IDisposable
    {
        readonly Func<TResource> resourceFactory;
        readonly Func<TResource, IObservable<T>> observableFactory;

        public UsingObservable(Func<TResource> resourceFactory, Func<TResource, IObservable<T>> observableFactory)
        {
            this.resourceFactory = resourceFactory;
            this.observableFactory = observableFactory;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            IDisposable resource = null;
            IObservable<T> source;
            try
            {
                var r = resourceFactory();
                resource = r;
                source = observableFactory(r);
            }
            catch (Exception e)
            {
                if (resource != null)
                {
                    resource.Dispose();
                }
                observer.OnError(e);
                return Disposable.Empty;
            }

            var cleanUp = Disposable.Create(() =>
            {
                if (resource != null)
                {
                    resource.Dispose();
                }
            });
            var subscription = new SingleAssignmentDisposable();
            var cancel = StableCompositeDisposable.Create(subscription, cleanUp);
            subscription.Disposable = source.Subscribe(new UsingObserver(observer, cancel));
            return cancel;
        }

        // [Finally] -> observer
        class UsingObserver : IObserver<T>
        {
            readonly IObserver<T> observer;
            readonly IDisposable cancel;

            public UsingObserver(IObserver<T> observer, IDisposable cancel)
            {
                this.observer = observer;
                this.cancel = cancel;
            }

            public void OnNext(T value)
            {
                observer.OnNext(value);
            }

            public void OnError(Exception error)
            {
                try
                {
                    observer.OnError(error);
                }
                finally
                {
                    cancel.Dispose();
                }
            }

            public void OnCompleted()
            {
                try
                {
                    observer.OnCompleted();
                }
                finally
                {
                    cancel.Dispose();
                }
            }
        }
    }
}
