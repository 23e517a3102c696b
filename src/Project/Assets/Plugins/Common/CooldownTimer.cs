/*
 * Emits one Unit for every whole cooldown period that has passed since LastTime whenever
 * UpdateTime is called with a later time, carrying any leftover time into the next call. The timer
 * never advances on its own; only UpdateTime moves it forward.
 */
using System;
using UniRx;

public class CooldownTimer : IObservable<Unit>, IDisposable
{
    readonly TimeSpan cooldown;
    DateTimeOffset lastTime;
    Subject<Unit> publisher;
    bool disposed;

    public CooldownTimer(TimeSpan cooldown, DateTimeOffset lastTime)
    {
        if (cooldown <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException("cooldown", "cooldown <= TimeSpan.Zero");
        }

        this.cooldown = cooldown;
        this.lastTime = lastTime;
    }

    public DateTimeOffset LastTime
    {
        get { return lastTime; }
    }

    public IDisposable Subscribe(IObserver<Unit> observer)
    {
        // Subscribing after Dispose completes the observer at once instead of failing.
        if (disposed)
        {
            observer.OnCompleted();
            return Disposable.Empty;
        }

        // The subject is created on the first subscription; ticks reached before that still
        // advance LastTime but reach no one.
        if (publisher == null)
        {
            publisher = new Subject<Unit>();
        }

        return publisher.Subscribe(observer);
    }

    public void UpdateTime(DateTimeOffset time)
    {
        // Time may not go backwards, and this check runs before the disposed check.
        if (time < lastTime)
        {
            throw new ArgumentOutOfRangeException("time", "time < LastTime");
        }

        if (disposed)
        {
            throw new ObjectDisposedException("CooldownTimer");
        }

        var interval = time - lastTime;
        if (interval >= cooldown) // not delta-cooldown because of precision error
        {
            // Example: with a 10 s cooldown and LastTime at 0 s, UpdateTime(25 s) emits twice,
            // keeps 5 s left over and sets LastTime to 20 s, so the next tick comes at 30 s.
            do
            {
                interval -= cooldown;
                if (publisher != null)
                {
                    publisher.OnNext(Unit.Default);
                }
            }
            while (interval >= cooldown);

            lastTime = time - interval;
        }
    }

    public void Dispose()
    {
        if (!disposed)
        {
            disposed = true;
            if (publisher != null)
            {
                publisher.Dispose();
            }
        }
    }
}
