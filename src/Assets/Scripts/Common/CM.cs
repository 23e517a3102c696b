/*
 * Signals done one second after Start; only a subject created by ObserveDone before that moment
 * fires, and AsyncSubject replays it to later subscribers.
 */
using System;
using UnityEngine;
using UniRx;
using System.Collections;

public class CM : MonoBehaviour
{
    private AsyncSubject<Unit> done;

    public IObservable<Unit> ObserveDone()
    {
        return done ?? (done = new AsyncSubject<Unit>());
    }

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);
        if (done != null)
        {
            done.OnNext(Unit.Default);
            done.OnCompleted();
        }
    }
}
