// Stand-in for UniRx: UniRx.Diagnostics (logging of a sequence's messages).
using System;

namespace UniRx.Diagnostics
{
    public static class ObservableDebugExtensions
    {
        public static IObservable<T> Debug<T>(this IObservable<T> source, string label = null)
        {
            var prefix = label == null ? string.Empty : "[" + label + "] ";
            return Observable.Make<T>(o => source.Subscribe(new Relay<T>(
                x => { UnityEngine.Debug.Log(prefix + "OnNext(" + x + ")"); o.OnNext(x); },
                e => { UnityEngine.Debug.Log(prefix + "OnError(" + e + ")"); o.OnError(e); },
                () => { UnityEngine.Debug.Log(prefix + "OnCompleted()"); o.OnCompleted(); })));
        }
    }
}
