// Stand-in for UniRx: disposables and AddTo.
using System;
using UnityEngine;

namespace UniRx
{
    public static class Disposable
    {
        public static readonly IDisposable Empty = new EmptyDisposable();

        // Runs the action once, on the first Dispose.
        public static IDisposable Create(Action disposeAction) => new ActionDisposable(disposeAction);

        sealed class EmptyDisposable : IDisposable
        {
            public void Dispose() { }
        }

        sealed class ActionDisposable : ICancelable
        {
            Action action;
            public ActionDisposable(Action action) { this.action = action; }
            public bool IsDisposed => action == null;
            public void Dispose()
            {
                var a = action;
                action = null;
                a?.Invoke();
            }
        }
    }

    public sealed class BooleanDisposable : ICancelable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() => IsDisposed = true;
    }

    // Holds one disposable, set once; disposing before it is set disposes it as soon as it arrives.
    public sealed class SingleAssignmentDisposable : ICancelable
    {
        IDisposable current;
        bool assigned;

        public bool IsDisposed { get; private set; }

        public IDisposable Disposable
        {
            get => current;
            set
            {
                if (assigned) throw new InvalidOperationException("Disposable is already assigned.");
                assigned = true;
                if (IsDisposed) value?.Dispose();
                else current = value;
            }
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            var d = current;
            current = null;
            d?.Dispose();
        }
    }

    // Holds one disposable at a time; setting a new one disposes the previous one.
    public sealed class SerialDisposable : ICancelable
    {
        IDisposable current;

        public bool IsDisposed { get; private set; }

        public IDisposable Disposable
        {
            get => current;
            set
            {
                if (IsDisposed)
                {
                    value?.Dispose();
                    return;
                }
                var old = current;
                current = value;
                old?.Dispose();
            }
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            var d = current;
            current = null;
            d?.Dispose();
        }
    }

    // A fixed group of disposables disposed together, once.
    public sealed class StableCompositeDisposable : ICancelable
    {
        IDisposable[] items;

        StableCompositeDisposable(IDisposable[] items) { this.items = items; }

        public static ICancelable Create(params IDisposable[] disposables) => new StableCompositeDisposable((IDisposable[])disposables.Clone());

        public bool IsDisposed => items == null;

        public void Dispose()
        {
            var all = items;
            if (all == null) return;
            items = null;
            foreach (var d in all) d?.Dispose();
        }
    }

    public static class DisposableExtensions
    {
        // Disposes when the game object is destroyed.
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            Dispatcher.DisposeOnDestroy(gameObject, disposable);
            return disposable;
        }

        // Disposes when the component (or its game object) is destroyed.
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            Dispatcher.DisposeOnDestroy(component, disposable);
            return disposable;
        }
    }
}
