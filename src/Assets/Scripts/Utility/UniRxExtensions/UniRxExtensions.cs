using System;
using UniRx;

namespace UniRxExtensions
{
    /// <summary>
    /// UniRx に無いオペレーター
    /// </summary>
    public static class UniRxExtensions
    {
        /// <summary>
        /// 条件に合った最初の値を流して完了する
        /// </summary>
        public static IObservable<T> TakeFirst<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new RelayObservable<T>(observer =>
            {
                var subscription = new SingleAssignmentDisposable();
                var done = false;
                subscription.Disposable = source.Subscribe(new RelayObserver<T>(
                    x =>
                    {
                        if (done)
                        {
                            return;
                        }
                        bool matched;
                        try
                        {
                            matched = predicate(x);
                        }
                        catch (Exception e)
                        {
                            done = true;
                            observer.OnError(e);
                            subscription.Dispose();
                            return;
                        }
                        if (matched)
                        {
                            done = true;
                            observer.OnNext(x);
                            observer.OnCompleted();
                            subscription.Dispose();
                        }
                    },
                    e =>
                    {
                        if (!done)
                        {
                            done = true;
                            observer.OnError(e);
                        }
                    },
                    () =>
                    {
                        if (!done)
                        {
                            done = true;
                            observer.OnCompleted();
                        }
                    }));
                return subscription;
            });
        }

        /// <summary>
        /// 内側のシーケンスが流れている間は次のシーケンスを無視する（連打よけ）
        /// </summary>
        public static IObservable<T> SwitchFirst<T>(this IObservable<IObservable<T>> sources)
        {
            return new RelayObservable<T>(observer =>
            {
                var outer = new SingleAssignmentDisposable();
                var inner = new SerialDisposable();
                var running = false;
                var outerCompleted = false;
                var stopped = false;

                Action<Exception> fail = e =>
                {
                    if (stopped)
                    {
                        return;
                    }
                    stopped = true;
                    observer.OnError(e);
                    outer.Dispose();
                    inner.Dispose();
                };

                outer.Disposable = sources.Subscribe(new RelayObserver<IObservable<T>>(
                    source =>
                    {
                        if (stopped || running)
                        {
                            return;
                        }
                        running = true;
                        var current = new SingleAssignmentDisposable();
                        inner.Disposable = current;
                        current.Disposable = source.Subscribe(new RelayObserver<T>(
                            x =>
                            {
                                if (!stopped)
                                {
                                    observer.OnNext(x);
                                }
                            },
                            fail,
                            () =>
                            {
                                running = false;
                                if (outerCompleted && !stopped)
                                {
                                    stopped = true;
                                    observer.OnCompleted();
                                }
                            }));
                    },
                    fail,
                    () =>
                    {
                        outerCompleted = true;
                        if (!running && !stopped)
                        {
                            stopped = true;
                            observer.OnCompleted();
                        }
                    }));

                return StableCompositeDisposable.Create(outer, inner);
            });
        }

        /// <summary>
        /// 購読時に onSubscribe で資源を作り、終了・エラー・購読解除のどれかで一度だけ onFinally に渡す
        /// </summary>
        public static IObservable<T> DoOnSubscribeFinally<T, TResource>(this IObservable<T> source, Func<TResource> onSubscribe, Action<TResource> onFinally)
        {
            return new RelayObservable<T>(observer =>
            {
                var resource = onSubscribe();
                var finished = false;
                Action finish = () =>
                {
                    if (finished)
                    {
                        return;
                    }
                    finished = true;
                    onFinally(resource);
                };

                var subscription = source.Subscribe(new RelayObserver<T>(
                    observer.OnNext,
                    e =>
                    {
                        try
                        {
                            observer.OnError(e);
                        }
                        finally
                        {
                            finish();
                        }
                    },
                    () =>
                    {
                        try
                        {
                            observer.OnCompleted();
                        }
                        finally
                        {
                            finish();
                        }
                    }));

                return Disposable.Create(() =>
                {
                    subscription.Dispose();
                    finish();
                });
            });
        }

        /// <summary>
        /// 値を 1 増やし、戻り値を Dispose すると 1 戻す（一度だけ）
        /// </summary>
        public static IDisposable Increment(this BehaviorSubject<int> subject)
        {
            subject.OnNext(subject.Value + 1);
            var decremented = false;
            return Disposable.Create(() =>
            {
                if (decremented)
                {
                    return;
                }
                decremented = true;
                subject.OnNext(subject.Value - 1);
            });
        }

        /// <summary>
        /// 購読時にデリゲートを呼ぶ IObservable
        /// </summary>
        private class RelayObservable<T> : IObservable<T>
        {
            private readonly Func<IObserver<T>, IDisposable> subscribe;

            public RelayObservable(Func<IObserver<T>, IDisposable> subscribe)
            {
                this.subscribe = subscribe;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                return subscribe(observer);
            }
        }

        /// <summary>
        /// デリゲートで受ける IObserver
        /// </summary>
        private class RelayObserver<T> : IObserver<T>
        {
            private readonly Action<T> onNext;
            private readonly Action<Exception> onError;
            private readonly Action onCompleted;

            public RelayObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                this.onNext = onNext;
                this.onError = onError;
                this.onCompleted = onCompleted;
            }

            public void OnNext(T value)
            {
                onNext(value);
            }

            public void OnError(Exception error)
            {
                onError(error);
            }

            public void OnCompleted()
            {
                onCompleted();
            }
        }
    }
}
