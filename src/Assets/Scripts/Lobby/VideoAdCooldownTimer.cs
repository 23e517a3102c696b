using System;
using UniRx;
using UnityEngine;

/// <summary>
/// 動画広告の視聴回数制限
/// </summary>
/// <remarks>
/// クールダウンの間に adsPerCooldown 回まで視聴できる。
/// 視聴回数は countKey に、その回の最初の視聴時刻は timeKey に保存し、
/// 最初の視聴から cooldown が過ぎると視聴回数が戻る。
/// </remarks>
public class VideoAdCooldownTimer : IDisposable
{
    static readonly TimeSpan TickInterval = TimeSpan.FromSeconds(1);

    readonly string countKey;
    readonly string timeKey;
    readonly TimeSpan cooldown;
    readonly int adsPerCooldown;
    readonly Subject<int> availableCountChanged = new Subject<int>();
    readonly IDisposable ticker;

    int watchedCount;
    CooldownTimer cooldownTimer;
    IDisposable cooldownSubscription;
    bool cooledDown;
    bool disposed;

    public VideoAdCooldownTimer(string countKey, string timeKey, TimeSpan cooldown, int adsPerCooldown)
    {
        this.countKey = countKey;
        this.timeKey = timeKey;
        this.cooldown = cooldown;
        this.adsPerCooldown = adsPerCooldown;

        watchedCount = PlayerPrefs.GetInt(countKey, 0);
        var firstWatchedTime = PlayerPrefsEx.GetNullableDateTime(timeKey);
        if (watchedCount > 0 && firstWatchedTime.HasValue)
        {
            StartCooldown(new DateTimeOffset(firstWatchedTime.Value.ToUniversalTime(), TimeSpan.Zero));
        }
        else if (watchedCount > 0)
        {
            // 時刻が無ければ今から数え直す
            StartCooldown(Now());
            Save();
        }
        UpdateTime();

        ticker = Observable.Timer(TickInterval, TickInterval)
            .Subscribe(_ => UpdateTime());
    }

    /// <summary>
    /// 今視聴できるか
    /// </summary>
    public bool CanWatch
    {
        get { return AvailableCount > 0; }
    }

    /// <summary>
    /// クールダウンが終わるまでに視聴できる残り回数
    /// </summary>
    public int AvailableCount
    {
        get
        {
            UpdateTime();
            return Math.Max(0, adsPerCooldown - watchedCount);
        }
    }

    /// <summary>
    /// 残り回数が変わったときに新しい残り回数を流す
    /// </summary>
    public IObservable<int> ObserveAvailableCountChanged()
    {
        return availableCountChanged;
    }

    /// <summary>
    /// 1回視聴した
    /// </summary>
    public void OnWatched()
    {
        if (disposed)
        {
            throw new ObjectDisposedException("VideoAdCooldownTimer");
        }

        UpdateTime();
        if (watchedCount == 0)
        {
            StartCooldown(Now());
        }
        watchedCount++;
        Save();
        availableCountChanged.OnNext(Math.Max(0, adsPerCooldown - watchedCount));
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        ticker.Dispose();
        StopCooldown();
        availableCountChanged.OnCompleted();
        availableCountChanged.Dispose();
    }

    static DateTimeOffset Now()
    {
        return new DateTimeOffset(DateTime.UtcNow, TimeSpan.Zero);
    }

    void StartCooldown(DateTimeOffset firstWatchedTime)
    {
        StopCooldown();
        cooledDown = false;
        if (cooldown <= TimeSpan.Zero)
        {
            // クールダウンが無ければすぐに戻る
            cooledDown = true;
            return;
        }
        cooldownTimer = new CooldownTimer(cooldown, firstWatchedTime);
        cooldownSubscription = cooldownTimer.Subscribe(_ => cooledDown = true);
    }

    void StopCooldown()
    {
        if (cooldownSubscription != null)
        {
            cooldownSubscription.Dispose();
            cooldownSubscription = null;
        }
        if (cooldownTimer != null)
        {
            cooldownTimer.Dispose();
            cooldownTimer = null;
        }
    }

    // クールダウンが過ぎていれば視聴回数を戻す
    void UpdateTime()
    {
        if (disposed || watchedCount == 0)
        {
            return;
        }

        if (cooldownTimer != null)
        {
            var now = Now();
            if (now < cooldownTimer.LastTime)
            {
                // 端末の時計が戻されたときは今から数え直す
                StartCooldown(now);
                Save();
                return;
            }
            cooldownTimer.UpdateTime(now);
        }

        if (!cooledDown)
        {
            return;
        }

        StopCooldown();
        cooledDown = false;
        watchedCount = 0;
        Save();
        availableCountChanged.OnNext(adsPerCooldown);
    }

    void Save()
    {
        PlayerPrefs.SetInt(countKey, watchedCount);
        PlayerPrefsEx.SetNullableDateTime(timeKey, cooldownTimer != null ? cooldownTimer.LastTime.UtcDateTime : (DateTime?)null);
        PlayerPrefs.Save();
    }
}
