using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// ApiManager.Request as an observable: one WWW answer, or ApiErrorException on failure.
/// </summary>
public class ObservableApiRequest : IObservable<WWW>
{
    readonly string path;
    readonly Dictionary<string, string> param;

    public ObservableApiRequest(string path, Dictionary<string, string> param)
    {
        this.path = path;
        this.param = param;
    }

    public IDisposable Subscribe(IObserver<WWW> observer)
    {
        var cancel = new BooleanDisposable();
        ApiManager.Request(SingletonMonoBehaviour<GameMaster>.Instance, path, param,
            response =>
            {
                if (cancel.IsDisposed) return;
                observer.OnNext(response);
                observer.OnCompleted();
            },
            error =>
            {
                if (cancel.IsDisposed) return;
                observer.OnError(new ApiErrorException(path + " : " + error));
            });
        return cancel;
    }
}
