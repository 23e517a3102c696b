using System;
using UniRx;
using GoogleMobileAds.Api;

/// <summary>
/// UniRx extensions for <see cref="GoogleMobileAds.Api.RewardBasedVideoAd"/>
/// </summary>
public static class RewardBasedVideoAdObservableExtensions {

    /// <summary>
    /// Notified when an ad is received successfully.
    /// </summary>
    public static IObservable<EventPattern<EventArgs>> OnAdLoadedAsObservable(this RewardBasedVideoAd ad) {
        // Converts the event into an observable. Each subscription attaches its own handler and
        // detaches it on dispose, and nothing is attached until someone subscribes.
        return Observable.FromEventPattern<EventHandler<EventArgs>, EventArgs>(
            h => h.Invoke,
            h => ad.OnAdLoaded += h,
            h => ad.OnAdLoaded -= h);
    }

    /// <summary>
    /// Notified when an ad request failed.
    /// The message parameter is a string representing the cause of the ad failure.
    /// </summary>
    public static IObservable<EventPattern<AdFailedToLoadEventArgs>> OnAdFailedToLoadAsObservable(this RewardBasedVideoAd ad) {
        // Failure events carry the failure message in their EventArgs.
        return Observable.FromEventPattern<EventHandler<AdFailedToLoadEventArgs>, AdFailedToLoadEventArgs>(
            h => h.Invoke,
            h => ad.OnAdFailedToLoad += h,
            h => ad.OnAdFailedToLoad -= h);
    }

    /// <summary>
    /// Notified when a video has completed and the user is to be rewarded.
    /// </summary>
    public static IObservable<EventPattern<Reward>> OnAdRewardedAsObservable(this RewardBasedVideoAd ad) {
        // The rewarded event's args are the Reward itself, which becomes EventArgs in each
        // pattern.
        return Observable.FromEventPattern<EventHandler<Reward>, Reward>(
            h => h.Invoke,
            h => ad.OnAdRewarded += h,
            h => ad.OnAdRewarded -= h);
    }

    /// <summary>
    /// Notified when the user is about to return to the application after tapping on an ad.
    /// </summary>
    public static IObservable<EventPattern<EventArgs>> OnAdClosedAsObservable(this RewardBasedVideoAd ad) {
        // Every method here builds a new observable, so each call adds separate handlers to the
        // ad.
        return Observable.FromEventPattern<EventHandler<EventArgs>, EventArgs>(
            h => h.Invoke,
            h => ad.OnAdClosed += h,
            h => ad.OnAdClosed -= h);
    }
}
