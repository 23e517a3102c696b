using System;
using UniRx;

namespace UniRxExtensions
{
    /// <summary>
    /// OnNext で selector のシーケンスを始める Subject。流れている間の OnNext は無視する
    /// </summary>
    public class SelectSwitchFirstSubject<TIn, TOut> : IObserver<TIn>, IObservable<TOut>, IDisposable
    {
        private readonly Func<TIn, IObservable<TOut>> selector;
        private readonly Subject<TOut> output = new Subject<TOut>();
        private readonly SerialDisposable running = new SerialDisposable();
        private bool isRunning;
        private bool isStopped;
        private bool isDisposed;

        public SelectSwitchFirstSubject(Func<TIn, IObservable<TOut>> selector)
        {
            this.selector = selector;
        }

        public void OnNext(TIn value)
        {
            if (isStopped || isRunning)
            {
                return;
            }
            isRunning = true;
            var current = new SingleAssignmentDisposable();
            running.Disposable = current;
            current.Disposable = selector(value).Subscribe(new Relay(this));
        }

        public void OnError(Exception error)
        {
            if (isStopped)
            {
                return;
            }
            Fail(error);
        }

        /// <summary>
        /// エラーで終える (外からのエラーも、内側のシーケンスのエラーも)
        /// </summary>
        private void Fail(Exception error)
        {
            isStopped = true;
            running.Dispose();
            output.OnError(error);
        }

        public void OnCompleted()
        {
            if (isStopped)
            {
                return;
            }
            isStopped = true;
            if (!isRunning)
            {
                output.OnCompleted();
            }
        }

        public IDisposable Subscribe(IObserver<TOut> observer)
        {
            return output.Subscribe(observer);
        }

        public void Dispose()
        {
            isStopped = true;
            isDisposed = true;
            running.Dispose();
        }

        /// <summary>
        /// 内側のシーケンスを受けて外へ流す
        /// </summary>
        private class Relay : IObserver<TOut>
        {
            private readonly SelectSwitchFirstSubject<TIn, TOut> parent;

            public Relay(SelectSwitchFirstSubject<TIn, TOut> parent)
            {
                this.parent = parent;
            }

            public void OnNext(TOut value)
            {
                if (!parent.isDisposed)
                {
                    parent.output.OnNext(value);
                }
            }

            public void OnError(Exception error)
            {
                if (!parent.isDisposed)
                {
                    parent.Fail(error);
                }
            }

            public void OnCompleted()
            {
                parent.isRunning = false;
                if (parent.isStopped && !parent.isDisposed)
                {
                    parent.output.OnCompleted();
                }
            }
        }
    }
}
