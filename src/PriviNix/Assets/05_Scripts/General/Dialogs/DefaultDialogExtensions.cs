/*
 * Turns a DialogResult stream into a Unit signal for one choice. Single errors unless exactly one
 * result arrives, and the other choice completes without a value.
 */
using UniRx;
using System;

public static class DefaultDialogExtensions
{
    public static IObservable<Unit> OK(this IObservable<DialogResult> source)
    {
        return source.Single().Where(result => result == DialogResult.OK).AsUnitObservable();
    }

    public static IObservable<Unit> Cancel(this IObservable<DialogResult> source)
    {
        return source.Single().Where(result => result == DialogResult.Cancel).AsUnitObservable();
    } 
}
