// Stand-in for UniRx: Observable factories and operators (the frame- and time-based ones are in Observable.Unity.cs).
using System;
using System.Collections.Generic;

namespace UniRx
{
    public static partial class Observable
    {
        internal static IObservable<T> Make<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

        // ---- factories ----

        public static IObservable<T> Return<T>(T value) => Make<T>(o =>
        {
            o.OnNext(value);
            o.OnCompleted();
            return Disposable.Empty;
        });

        public static IObservable<T> Empty<T>() => Make<T>(o =>
        {
            o.OnCompleted();
            return Disposable.Empty;
        });

        public static IObservable<T> Throw<T>(Exception error) => Make<T>(o =>
        {
            o.OnError(error);
            return Disposable.Empty;
        });

        public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory) => Make<T>(o =>
        {
            IObservable<T> source;
            try { source = observableFactory(); }
            catch (Exception e) { o.OnError(e); return Disposable.Empty; }
            return source.Subscribe(o);
        });

        // Runs the action through the scheduler, then publishes Unit and completes.
        public static IObservable<Unit> Start(Action action, IScheduler scheduler) => Make<Unit>(o => scheduler.Schedule(() =>
        {
            try { action(); }
            catch (Exception e) { o.OnError(e); return; }
            o.OnNext(Unit.Default);
            o.OnCompleted();
        }));

        public static IObservable<Unit> FromEvent<TDelegate>(Func<Action, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
            => Make<Unit>(o =>
            {
                var handler = conversion(() => o.OnNext(Unit.Default));
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });

        public static IObservable<EventPattern<TEventArgs>> FromEventPattern<TDelegate, TEventArgs>(
            Func<EventHandler<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
            => Make<EventPattern<TEventArgs>>(o =>
            {
                var handler = conversion((sender, e) => o.OnNext(new EventPattern<TEventArgs>(sender, e)));
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });

        // Subscribes all at once; completes when every source has completed.
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Make<T>(o =>
        {
            var left = sources.Length;
            if (left == 0) { o.OnCompleted(); return Disposable.Empty; }
            var subscriptions = new IDisposable[sources.Length];
            for (var i = 0; i < sources.Length; i++)
            {
                subscriptions[i] = sources[i].Subscribe(new Relay<T>(o.OnNext, o.OnError, () =>
                {
                    if (--left == 0) o.OnCompleted();
                }));
            }
            return StableCompositeDisposable.Create(subscriptions);
        });

        // ---- operators ----

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
            => Make<TResult>(o => source.Subscribe(new Relay<T>(x =>
            {
                TResult result;
                try { result = selector(x); }
                catch (Exception e) { o.OnError(e); return; }
                o.OnNext(result);
            }, o.OnError, o.OnCompleted)));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
            => Make<T>(o => source.Subscribe(new Relay<T>(x =>
            {
                bool pass;
                try { pass = predicate(x); }
                catch (Exception e) { o.OnError(e); return; }
                if (pass) o.OnNext(x);
            }, o.OnError, o.OnCompleted)));

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source)
            => Make<Unit>(o => source.Subscribe(new Relay<T>(_ => o.OnNext(Unit.Default), o.OnError, o.OnCompleted)));

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Make<T>(o =>
        {
            if (count <= 0) { o.OnCompleted(); return Disposable.Empty; }
            var left = count;
            return source.Subscribe(new Relay<T>(x =>
            {
                o.OnNext(x);
                if (--left == 0) o.OnCompleted();
            }, o.OnError, o.OnCompleted));
        });

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
            => Make<T>(o => source.Subscribe(new Relay<T>(x =>
            {
                bool go;
                try { go = predicate(x); }
                catch (Exception e) { o.OnError(e); return; }
                if (go) o.OnNext(x);
                else o.OnCompleted();
            }, o.OnError, o.OnCompleted)));

        // Drops values until the other sequence publishes its first value.
        public static IObservable<T> SkipUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Make<T>(o =>
        {
            var open = false;
            var gate = new SingleAssignmentDisposable();
            gate.Disposable = other.Subscribe(new Relay<TOther>(_ =>
            {
                open = true;
                gate.Dispose();
            }, o.OnError, () => gate.Dispose()));
            var main = source.Subscribe(new Relay<T>(x => { if (open) o.OnNext(x); }, o.OnError, o.OnCompleted));
            return StableCompositeDisposable.Create(gate, main);
        });

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Make<T>(o =>
        {
            var comparer = EqualityComparer<T>.Default;
            var has = false;
            var last = default(T);
            return source.Subscribe(new Relay<T>(x =>
            {
                if (has && comparer.Equals(last, x)) return;
                has = true;
                last = x;
                o.OnNext(x);
            }, o.OnError, o.OnCompleted));
        });

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Make<T>(o =>
        {
            o.OnNext(value);
            return source.Subscribe(o);
        });

        public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source) => Make<Pair<T>>(o =>
        {
            var has = false;
            var previous = default(T);
            return source.Subscribe(new Relay<T>(x =>
            {
                var hadPrevious = has;
                var pair = new Pair<T>(previous, x);
                has = true;
                previous = x;
                if (hadPrevious) o.OnNext(pair);
            }, o.OnError, o.OnCompleted));
        });

        // Publishes the only value when the source completes; an error if there is none or more than one.
        public static IObservable<T> Single<T>(this IObservable<T> source) => SingleCore(source, false);

        // Like Single, but an empty source gives default(T).
        public static IObservable<T> SingleOrDefault<T>(this IObservable<T> source) => SingleCore(source, true);

        static IObservable<T> SingleCore<T>(IObservable<T> source, bool orDefault) => Make<T>(o =>
        {
            var has = false;
            var value = default(T);
            return source.Subscribe(new Relay<T>(x =>
            {
                if (has)
                {
                    o.OnError(new InvalidOperationException("Sequence contains more than one element."));
                    return;
                }
                has = true;
                value = x;
            }, o.OnError, () =>
            {
                if (!has && !orDefault)
                {
                    o.OnError(new InvalidOperationException("Sequence contains no elements."));
                    return;
                }
                o.OnNext(value);
                o.OnCompleted();
            }));
        });

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
            => Make<T>(o => source.Subscribe(new Relay<T>(x =>
            {
                try { onNext(x); }
                catch (Exception e) { o.OnError(e); return; }
                o.OnNext(x);
            }, o.OnError, o.OnCompleted)));

        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) => Make<T>(o =>
        {
            try { onSubscribe(); }
            catch (Exception e) { o.OnError(e); return Disposable.Empty; }
            return source.Subscribe(o);
        });

        // Runs the action once, after the end message or when the subscription is disposed.
        public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction)
            => Make<T>(o => StableCompositeDisposable.Create(source.Subscribe(o), Disposable.Create(finallyAction)));

        // When the source completes, subscribes to selector(last value); completes at once if there was no value.
        public static IObservable<TResult> ContinueWith<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector) => Make<TResult>(o =>
        {
            var first = new SingleAssignmentDisposable();
            var second = new SingleAssignmentDisposable();
            var has = false;
            var last = default(T);
            first.Disposable = source.Subscribe(new Relay<T>(x =>
            {
                has = true;
                last = x;
            }, o.OnError, () =>
            {
                if (!has) { o.OnCompleted(); return; }
                IObservable<TResult> next;
                try { next = selector(last); }
                catch (Exception e) { o.OnError(e); return; }
                second.Disposable = next.Subscribe(o);
            }));
            return StableCompositeDisposable.Create(first, second);
        });

        // Subscribes to the sources one after another.
        public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] seconds) => Make<T>(o =>
        {
            var serial = new SerialDisposable();
            var index = -1;
            void Next()
            {
                index++;
                if (index > seconds.Length) { o.OnCompleted(); return; }
                var current = index == 0 ? first : seconds[index - 1];
                var slot = new SingleAssignmentDisposable();
                serial.Disposable = slot;
                slot.Disposable = current.Subscribe(new Relay<T>(o.OnNext, o.OnError, Next));
            }
            Next();
            return serial;
        });

        // Follows the latest inner sequence, dropping the previous one.
        public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources) => Make<T>(o =>
        {
            var inner = new SerialDisposable();
            var outer = new SingleAssignmentDisposable();
            var generation = 0;
            var innerRunning = false;
            var outerDone = false;
            outer.Disposable = sources.Subscribe(new Relay<IObservable<T>>(source =>
            {
                var id = ++generation;
                innerRunning = true;
                var slot = new SingleAssignmentDisposable();
                inner.Disposable = slot;
                slot.Disposable = source.Subscribe(new Relay<T>(
                    x => { if (id == generation) o.OnNext(x); },
                    e => { if (id == generation) o.OnError(e); },
                    () =>
                    {
                        if (id != generation) return;
                        innerRunning = false;
                        if (outerDone) o.OnCompleted();
                    }));
            }, o.OnError, () =>
            {
                outerDone = true;
                if (!innerRunning) o.OnCompleted();
            }));
            return StableCompositeDisposable.Create(outer, inner);
        });

        // Resubscribes when the source completes; stops when a round completes without any value.
        public static IObservable<T> RepeatSafe<T>(this IObservable<T> source) => Make<T>(o =>
        {
            var serial = new SerialDisposable();
            void Round()
            {
                var got = false;
                var slot = new SingleAssignmentDisposable();
                serial.Disposable = slot;
                slot.Disposable = source.Subscribe(new Relay<T>(x =>
                {
                    got = true;
                    o.OnNext(x);
                }, o.OnError, () =>
                {
                    if (got) Round();
                    else o.OnCompleted();
                }));
            }
            Round();
            return serial;
        });

        // Handles errors of type TException with a fallback sequence.
        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler)
            where TException : Exception
            => Make<T>(o =>
            {
                var first = new SingleAssignmentDisposable();
                var second = new SingleAssignmentDisposable();
                first.Disposable = source.Subscribe(new Relay<T>(o.OnNext, e =>
                {
                    if (!(e is TException handled)) { o.OnError(e); return; }
                    IObservable<T> next;
                    try { next = errorHandler(handled); }
                    catch (Exception e2) { o.OnError(e2); return; }
                    second.Disposable = next.Subscribe(o);
                }, o.OnCompleted));
                return StableCompositeDisposable.Create(first, second);
            });

        // Turns errors of type TException into completion, after calling errorAction.
        public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction)
            where TException : Exception
            => Make<T>(o => source.Subscribe(new Relay<T>(o.OnNext, e =>
            {
                if (!(e is TException handled)) { o.OnError(e); return; }
                try { errorAction(handled); }
                catch (Exception e2) { o.OnError(e2); return; }
                o.OnCompleted();
            }, o.OnCompleted)));

        // Resubscribes after each error of type TException (after calling onError), without limit.
        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError)
            where TException : Exception
            => Make<T>(o =>
            {
                var serial = new SerialDisposable();
                var subscribing = false;
                void Run()
                {
                    var slot = new SingleAssignmentDisposable();
                    serial.Disposable = slot;
                    subscribing = true;
                    slot.Disposable = source.Subscribe(new Relay<T>(o.OnNext, e =>
                    {
                        if (!(e is TException handled)) { o.OnError(e); return; }
                        try { onError(handled); }
                        catch (Exception e2) { o.OnError(e2); return; }
                        // an error raised while subscribing would loop at once: retry on the next frame then
                        if (subscribing) serial.Disposable = Dispatcher.EveryFrame(() => { Run(); return false; }, true);
                        else Run();
                    }, o.OnCompleted));
                    subscribing = false;
                }
                Run();
                return serial;
            });

        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) => new Connectable<T>(source);

        // Publish with reference counting: connected while anyone is subscribed.
        public static IObservable<T> Share<T>(this IObservable<T> source)
        {
            var connectable = new Connectable<T>(source);
            var count = 0;
            IDisposable connection = null;
            return Make<T>(o =>
            {
                var subscription = connectable.Subscribe(o);
                if (++count == 1) connection = connectable.Connect();
                return Disposable.Create(() =>
                {
                    subscription.Dispose();
                    if (--count == 0) connection.Dispose();
                });
            });
        }

        sealed class Connectable<T> : IConnectableObservable<T>
        {
            readonly IObservable<T> source;
            readonly Subject<T> subject = new Subject<T>();
            IDisposable connection;

            public Connectable(IObservable<T> source) { this.source = source; }

            public IDisposable Subscribe(IObserver<T> observer) => subject.Subscribe(observer);

            public IDisposable Connect()
            {
                if (connection != null) return connection;
                var slot = new SingleAssignmentDisposable();
                IDisposable current = null;
                current = Disposable.Create(() =>
                {
                    slot.Dispose();
                    if (connection == current) connection = null;
                });
                connection = current;
                slot.Disposable = source.Subscribe(subject);
                return current;
            }
        }
    }
}
