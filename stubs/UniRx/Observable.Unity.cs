// Stand-in for UniRx: frame- and time-based members, run on the Unity player loop by a hidden dispatcher object.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    // The hidden DontDestroyOnLoad object that runs per-frame callbacks, posted actions and coroutines.
    internal sealed class Dispatcher : MonoBehaviour
    {
        static Dispatcher instance;
        static int mainThreadId;
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        readonly List<Tick> ticks = new List<Tick>();

        sealed class Tick : IDisposable
        {
            public Func<bool> Step;
            public int SkipFrame;
            public void Dispose() => Step = null;
        }

        // Made on first use; made again if the engine was reset (what was posted to the old one is dropped).
        static Dispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    if (mainThreadId != 0) posted.Clear();
                    var go = new GameObject("UniRx") { hideFlags = HideFlags.HideAndDontSave };
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Dispatcher>();
                    mainThreadId = Environment.CurrentManagedThreadId;
                }
                return instance;
            }
        }

        // The loop's thread is the one that made the dispatcher; before there is one, any thread counts.
        internal static bool IsMainThread => instance == null || Environment.CurrentManagedThreadId == mainThreadId;

        internal static void Ensure()
        {
            if (IsMainThread) _ = Instance;
        }

        // Calls step once a frame (from the next frame on, if skipThisFrame) until it returns false or is disposed.
        internal static IDisposable EveryFrame(Func<bool> step, bool skipThisFrame)
        {
            var tick = new Tick { Step = step, SkipFrame = skipThisFrame ? Time.frameCount : int.MinValue };
            Instance.ticks.Add(tick);
            return tick;
        }

        // Runs the action on the loop: at once on the main thread, else at the next frame.
        internal static void Invoke(Action action)
        {
            if (IsMainThread) action();
            else posted.Enqueue(action);
        }

        internal static void Post(Action action) => posted.Enqueue(action);

        internal static void DisposeOnDestroy(UnityEngine.Object target, IDisposable disposable)
        {
            if (target == null)
            {
                disposable.Dispose();
                return;
            }
            EveryFrame(() =>
            {
                if (target != null) return true;
                disposable.Dispose();
                return false;
            }, false);
        }

        // Runs a coroutine on the dispatcher; nested IEnumerators are stepped here so that disposing stops it
        // at the next step. A micro coroutine waits one frame per yield, whatever it yields.
        internal static IDisposable Run(IEnumerator routine, bool micro, Action onEnd, Action<Exception> onError)
        {
            var cancel = new BooleanDisposable();
            Instance.StartCoroutine(Drive(routine, micro, cancel, onEnd, onError));
            return cancel;
        }

        static IEnumerator Drive(IEnumerator routine, bool micro, BooleanDisposable cancel, Action onEnd, Action<Exception> onError)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0)
            {
                if (cancel.IsDisposed) yield break;
                var top = stack.Peek();
                bool moved;
                Exception error = null;
                try { moved = top.MoveNext(); }
                catch (Exception e) { moved = false; error = e; }
                if (error != null)
                {
                    if (!cancel.IsDisposed) onError(error);
                    yield break;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                yield return micro ? null : top.Current;
            }
            if (!cancel.IsDisposed) onEnd?.Invoke();
        }

        void Update()
        {
            while (posted.TryDequeue(out var action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            var frame = Time.frameCount;
            foreach (var tick in ticks.ToArray())
            {
                var step = tick.Step;
                if (step == null || tick.SkipFrame == frame) continue;
                bool keep;
                try { keep = step(); }
                catch (Exception e)
                {
                    keep = false;
                    Debug.LogException(e);
                }
                if (!keep) tick.Step = null;
            }
            ticks.RemoveAll(t => t.Step == null);
        }
    }

    public interface IScheduler
    {
        IDisposable Schedule(Action action);
    }

    public static class Scheduler
    {
        static readonly IScheduler mainThread = new MainThreadScheduler();

        // Runs scheduled actions on the loop, at the next frame (any thread may schedule).
        public static IScheduler MainThread
        {
            get
            {
                Dispatcher.Ensure();
                return mainThread;
            }
        }

        sealed class MainThreadScheduler : IScheduler
        {
            public IDisposable Schedule(Action action)
            {
                var cancel = new BooleanDisposable();
                Dispatcher.Post(() =>
                {
                    if (!cancel.IsDisposed) action();
                });
                return cancel;
            }
        }
    }

    public static partial class Observable
    {
        // Publishes 0 once dueTime of game time (Time.deltaTime) has passed, then completes.
        public static IObservable<long> Timer(TimeSpan dueTime) => TimerCore(dueTime, null);

        // Publishes 0 after dueTime, then 1, 2, ... every period of game time.
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) => TimerCore(dueTime, period);

        static IObservable<long> TimerCore(TimeSpan dueTime, TimeSpan? period) => Make<long>(o =>
        {
            var elapsed = 0.0;
            var next = dueTime.TotalSeconds;
            var count = 0L;
            return Dispatcher.EveryFrame(() =>
            {
                elapsed += Time.deltaTime;
                if (elapsed < next) return true;
                o.OnNext(count++);
                if (period == null)
                {
                    o.OnCompleted();
                    return false;
                }
                next += period.Value.TotalSeconds;
                return true;
            }, true);
        });

        // Publishes a frame counter on every frame from the next one on.
        public static IObservable<long> EveryUpdate() => Make<long>(o =>
        {
            var count = 0L;
            return Dispatcher.EveryFrame(() =>
            {
                o.OnNext(count++);
                return true;
            }, true);
        });

        public static IObservable<long> EveryGameObjectUpdate() => EveryUpdate();

        public static IObservable<Unit> NextFrame() => Make<Unit>(o => Dispatcher.EveryFrame(() =>
        {
            o.OnNext(Unit.Default);
            o.OnCompleted();
            return false;
        }, true));

        // Runs the coroutine on the loop; publishes Unit and completes when it ends.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
            => Make<Unit>(o => Dispatcher.Run(coroutine(), false, () => { o.OnNext(Unit.Default); o.OnCompleted(); }, o.OnError));

        // Like FromCoroutine, one frame per yield.
        public static IObservable<Unit> FromMicroCoroutine(Func<IEnumerator> coroutine)
            => Make<Unit>(o => Dispatcher.Run(coroutine(), true, () => { o.OnNext(Unit.Default); o.OnCompleted(); }, o.OnError));

        // The coroutine publishes through the observer it is given.
        public static IObservable<T> FromMicroCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
            => Make<T>(o => Dispatcher.Run(coroutine(o), true, null, o.OnError));

        public static IObservable<Unit> ToObservable(this IEnumerator coroutine) => FromCoroutine(() => coroutine);

        // Publishes the value at once, then each frame it differs; completes when a Unity source is destroyed.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
            => Make<TProperty>(o =>
            {
                if (IsDestroyed(source))
                {
                    o.OnCompleted();
                    return Disposable.Empty;
                }
                var comparer = EqualityComparer<TProperty>.Default;
                TProperty last;
                try { last = propertySelector(source); }
                catch (Exception e) { o.OnError(e); return Disposable.Empty; }
                o.OnNext(last);
                return Dispatcher.EveryFrame(() =>
                {
                    if (IsDestroyed(source))
                    {
                        o.OnCompleted();
                        return false;
                    }
                    TProperty current;
                    try { current = propertySelector(source); }
                    catch (Exception e) { o.OnError(e); return false; }
                    if (!comparer.Equals(current, last))
                    {
                        last = current;
                        o.OnNext(current);
                    }
                    return true;
                }, true);
            });

        static bool IsDestroyed(object source) => source is UnityEngine.Object unityObject && unityObject == null;

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target) => TakeUntilDestroyed(source, target);

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) => TakeUntilDestroyed(source, target);

        // Completes when the target is destroyed (checked every frame and before each value).
        static IObservable<T> TakeUntilDestroyed<T>(IObservable<T> source, UnityEngine.Object target) => Make<T>(o =>
        {
            if (target == null)
            {
                o.OnCompleted();
                return Disposable.Empty;
            }
            var watch = Dispatcher.EveryFrame(() =>
            {
                if (target != null) return true;
                o.OnCompleted();
                return false;
            }, false);
            var main = source.Subscribe(new Relay<T>(x =>
            {
                if (target == null) o.OnCompleted();
                else o.OnNext(x);
            }, o.OnError, o.OnCompleted));
            return StableCompositeDisposable.Create(watch, main);
        });

        // Completes when the game object is disabled (OnDisable) or destroyed.
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject target) => Make<T>(o =>
        {
            if (target == null)
            {
                o.OnCompleted();
                return Disposable.Empty;
            }
            var stop = target.OnDisableAsObservable().Subscribe(new Relay<Unit>(_ => o.OnCompleted(), o.OnError, o.OnCompleted));
            var main = source.Subscribe(o);
            return StableCompositeDisposable.Create(stop, main);
        });

        // Everything runs on the loop's thread already; notifications from other threads are moved to the loop.
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => Make<T>(o =>
        {
            Dispatcher.Ensure();
            return source.Subscribe(new Relay<T>(
                x => Dispatcher.Invoke(() => o.OnNext(x)),
                e => Dispatcher.Invoke(() => o.OnError(e)),
                () => Dispatcher.Invoke(o.OnCompleted)));
        });

        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source) => new ObservableYieldInstruction<T>(source, true);

        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source, bool throwOnError) => new ObservableYieldInstruction<T>(source, throwOnError);
    }

    // Lets a coroutine wait for a sequence to end (yield return it).
    public class ObservableYieldInstruction<T> : CustomYieldInstruction, IDisposable
    {
        readonly IDisposable subscription;
        readonly bool throwOnError;
        bool done;

        internal ObservableYieldInstruction(IObservable<T> source, bool throwOnError)
        {
            this.throwOnError = throwOnError;
            subscription = source.Subscribe(new Relay<T>(null, e =>
            {
                Error = e;
                done = true;
            }, () => done = true));
        }

        public bool HasError => Error != null;

        public Exception Error { get; private set; }

        public override bool keepWaiting
        {
            get
            {
                if (HasError && throwOnError) ExceptionDispatchInfo.Capture(Error).Throw();
                return !done;
            }
        }

        public void Dispose() => subscription.Dispose();
    }

    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEngine.Events.UnityEvent unityEvent)
            => Observable.FromEvent<UnityEngine.Events.UnityAction>(
                h => new UnityEngine.Events.UnityAction(h),
                h => unityEvent.AddListener(h),
                h => unityEvent.RemoveListener(h));
    }
}
