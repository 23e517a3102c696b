// Stand-in for the Google Mobile Ads plugin: every ad loads, a shown ad plays to its end on the loop, a rewarded video counts as watched.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        AdRequest() { }

        public sealed class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public sealed class Reward : EventArgs
    {
    }

    public sealed class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        bool loaded;

        RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            PlayerLoop.Post(() =>
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        // The video is watched to its end: rewarded a frame later, closed the frame after.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            PlayerLoop.Post(() =>
            {
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
                PlayerLoop.Post(() =>
                {
                    if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
                });
            });
        }
    }

    public sealed class InterstitialAd
    {
        bool loaded;
        bool destroyed;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            PlayerLoop.Post(() =>
            {
                if (destroyed) return;
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        // The ad is seen and closed a frame later.
        public void Show()
        {
            if (!loaded || destroyed) return;
            loaded = false;
            PlayerLoop.Post(() =>
            {
                if (!destroyed && OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy() { destroyed = true; }
    }
}
