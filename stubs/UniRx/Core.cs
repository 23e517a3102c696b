// Stand-in for UniRx: core types (Unit, Pair, EventPattern, observers, Subscribe).
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default;
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
        public static bool operator ==(Unit a, Unit b) => true;
        public static bool operator !=(Unit a, Unit b) => false;
    }

    public struct Pair<T>
    {
        public Pair(T previous, T current) { Previous = previous; Current = current; }
        public T Previous { get; }
        public T Current { get; }
        public override string ToString() => "(" + Previous + ", " + Current + ")";
    }

    public class EventPattern<TEventArgs>
    {
        public EventPattern(object sender, TEventArgs e) { Sender = sender; EventArgs = e; }
        public object Sender { get; }
        public TEventArgs EventArgs { get; }
    }

    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }

    public interface IConnectableObservable<T> : IObservable<T>
    {
        IDisposable Connect();
    }

    public static class Observer
    {
        public static IObserver<T> Create<T>(Action<T> onNext) => new Relay<T>(onNext, Relay<T>.Rethrow, null);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source)
            => source.Subscribe(new Relay<T>(null, Relay<T>.Rethrow, null));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
            => source.Subscribe(new Relay<T>(onNext, Relay<T>.Rethrow, null));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
            => source.Subscribe(new Relay<T>(onNext, onError, null));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
            => source.Subscribe(new Relay<T>(onNext, onError, onCompleted));

        public static IDisposable SubscribeWithState<T, TState>(this IObservable<T> source, TState state, Action<T, TState> onNext)
            => source.Subscribe(new Relay<T>(x => onNext(x, state), Relay<T>.Rethrow, null));

        public static IDisposable SubscribeWithState<T, TState>(this IObservable<T> source, TState state, Action<T, TState> onNext, Action<Exception, TState> onError)
            => source.Subscribe(new Relay<T>(x => onNext(x, state), e => onError(e, state), null));
    }

    // An observer made of delegates; after the first OnError/OnCompleted it ignores everything.
    internal sealed class Relay<T> : IObserver<T>
    {
        internal static readonly Action<Exception> Rethrow = e => ExceptionDispatchInfo.Capture(e).Throw();

        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        bool stopped;

        public Relay(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (!stopped) onNext?.Invoke(value);
        }

        public void OnError(Exception error)
        {
            if (stopped) return;
            stopped = true;
            onError?.Invoke(error);
        }

        public void OnCompleted()
        {
            if (stopped) return;
            stopped = true;
            onCompleted?.Invoke();
        }
    }

    // An observable built from a subscribe function. The function receives a guarded observer (Sink):
    // it forwards at most one terminal message, and after it (or after the subscriber disposes)
    // the disposable the function returned is disposed.
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var sink = new Sink(observer);
            sink.Upstream.Disposable = subscribe(sink) ?? Disposable.Empty;
            return sink;
        }

        sealed class Sink : IObserver<T>, IDisposable
        {
            IObserver<T> downstream;
            public readonly SingleAssignmentDisposable Upstream = new SingleAssignmentDisposable();

            public Sink(IObserver<T> downstream) { this.downstream = downstream; }

            public void OnNext(T value) => downstream?.OnNext(value);

            public void OnError(Exception error)
            {
                var d = downstream;
                if (d == null) return;
                downstream = null;
                try { d.OnError(error); } finally { Upstream.Dispose(); }
            }

            public void OnCompleted()
            {
                var d = downstream;
                if (d == null) return;
                downstream = null;
                try { d.OnCompleted(); } finally { Upstream.Dispose(); }
            }

            public void Dispose()
            {
                downstream = null;
                Upstream.Dispose();
            }
        }
    }
}
