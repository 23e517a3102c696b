// Stand-in for UniRx: subjects.
using System;
using System.Collections.Generic;

namespace UniRx
{
    // The subscriber list and end state every subject keeps.
    internal sealed class ObserverList<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        public bool Stopped;
        public bool Disposed;
        public Exception Error;

        public IDisposable Add(IObserver<T> observer)
        {
            if (Disposed) return Disposable.Empty;
            var entry = new Relay<T>(observer.OnNext, observer.OnError, observer.OnCompleted);
            observers.Add(entry);
            return Disposable.Create(() => observers.Remove(entry));
        }

        // Sends the end message (error or completion) to a late subscriber; false if not stopped.
        public bool SendEnd(IObserver<T> observer)
        {
            if (!Stopped || Disposed) return Stopped;
            if (Error != null) observer.OnError(Error);
            else observer.OnCompleted();
            return true;
        }

        public void Next(T value)
        {
            if (Stopped) return;
            foreach (var o in observers.ToArray()) o.OnNext(value);
        }

        public void End(Exception error)
        {
            if (Stopped) return;
            Stopped = true;
            Error = error;
            var all = observers.ToArray();
            observers.Clear();
            foreach (var o in all)
            {
                if (error != null) o.OnError(error);
                else o.OnCompleted();
            }
        }

        public void Dispose()
        {
            Stopped = true;
            Disposed = true;
            observers.Clear();
        }
    }

    public sealed class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly ObserverList<T> list = new ObserverList<T>();

        public void OnNext(T value) => list.Next(value);
        public void OnError(Exception error) => list.End(error ?? throw new ArgumentNullException(nameof(error)));
        public void OnCompleted() => list.End(null);

        public IDisposable Subscribe(IObserver<T> observer)
            => list.SendEnd(observer) ? Disposable.Empty : list.Add(observer);

        public void Dispose() => list.Dispose();
    }

    // Keeps the latest value; a new subscriber gets it at once.
    public sealed class BehaviorSubject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly ObserverList<T> list = new ObserverList<T>();
        T value;

        public BehaviorSubject(T defaultValue) { value = defaultValue; }

        public T Value => value;

        public void OnNext(T value)
        {
            if (list.Stopped) return;
            this.value = value;
            list.Next(value);
        }

        public void OnError(Exception error) => list.End(error ?? throw new ArgumentNullException(nameof(error)));
        public void OnCompleted() => list.End(null);

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (list.SendEnd(observer)) return Disposable.Empty;
            var subscription = list.Add(observer);
            observer.OnNext(value);
            return subscription;
        }

        public void Dispose() => list.Dispose();
    }

    // Replays the last bufferSize values (and the end) to each new subscriber.
    public sealed class ReplaySubject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly ObserverList<T> list = new ObserverList<T>();
        readonly Queue<T> buffer = new Queue<T>();
        readonly int bufferSize;

        public ReplaySubject(int bufferSize)
        {
            if (bufferSize < 0) throw new ArgumentOutOfRangeException(nameof(bufferSize));
            this.bufferSize = bufferSize;
        }

        public void OnNext(T value)
        {
            if (list.Stopped) return;
            buffer.Enqueue(value);
            while (buffer.Count > bufferSize) buffer.Dequeue();
            list.Next(value);
        }

        public void OnError(Exception error) => list.End(error ?? throw new ArgumentNullException(nameof(error)));
        public void OnCompleted() => list.End(null);

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (list.Disposed) return Disposable.Empty;
            var subscription = list.Stopped ? Disposable.Empty : list.Add(observer);
            foreach (var x in buffer.ToArray()) observer.OnNext(x);
            list.SendEnd(observer);
            return subscription;
        }

        public void Dispose()
        {
            list.Dispose();
            buffer.Clear();
        }
    }

    // Publishes only the last value, when completed; late subscribers get the same.
    public sealed class AsyncSubject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly ObserverList<T> list = new ObserverList<T>();
        T last;
        bool hasValue;

        public void OnNext(T value)
        {
            if (list.Stopped) return;
            hasValue = true;
            last = value;
        }

        public void OnError(Exception error) => list.End(error ?? throw new ArgumentNullException(nameof(error)));

        public void OnCompleted()
        {
            if (list.Stopped) return;
            if (hasValue) list.Next(last);
            list.End(null);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (!list.Stopped) return list.Add(observer);
            if (list.Disposed) return Disposable.Empty;
            if (list.Error == null && hasValue) observer.OnNext(last);
            list.SendEnd(observer);
            return Disposable.Empty;
        }

        public void Dispose() => list.Dispose();
    }
}
