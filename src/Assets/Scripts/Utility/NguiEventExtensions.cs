/*
 * Turns an NGUI EventDelegate list into an observable: each subscription adds its own
 * EventDelegate that calls the observer, and disposing removes it again.
 */
using System;
using System.Collections.Generic;
using UniRx;

public static class NguiEventExtensions
{
    public static IObservable<Unit> AsObservable(this List<EventDelegate> list)
    {
        return Observable.FromEvent<EventDelegate>(
            h => new EventDelegate(() => h()),
            h => list.Add(h),
            h => list.Remove(h)
        );
    }
}
