using System;
using GoogleMobileAds.Api;
using UniRx;
using UnityEngine;

/// <summary>
/// Observable interstitial ad.
/// </summary>
public interface IObservableInterstitialAd : IObservable<Unit>, IDisposable {}

/// <summary>
/// Observable interstitial ad.
/// </summary>
public sealed class ObservableInterstitialAd : IObservableInterstitialAd {

    private readonly InterstitialAd ad;
    /// <summary>
    /// Replays the single load signal, so a subscriber arriving after the ad has loaded still
    /// triggers Show at once.
    /// </summary>
    private ReplaySubject<Unit> ready = new ReplaySubject<Unit>(1);
    private bool shown;
    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="ObservableInterstitialAd"/> class.
    /// </summary>
    /// <param name="adUnitId">Ad unit identifier.</param>
    public ObservableInterstitialAd(string adUnitId) {
        ad = new InterstitialAd(adUnitId);
        ad.OnAdLoaded += (sender, _) => {
            // Load events that arrive after Dispose are ignored, so a destroyed ad is never
            // reported as ready.
            if (disposed) { return; }
            ready.OnNext(Unit.Default);
            ready.OnCompleted();
        };
        ad.OnAdFailedToLoad += (sender, e) => {
            if (disposed) { return; }
            ready.OnError(new Exception(e.Message));
        };
        ad.LoadAd(new AdRequest.Builder().Build());
    }

    /// <summary>
    /// Subscribe the specified observer.
    /// </summary>
    /// <remarks>Do not call this method more than once per instance.</remarks>
    /// <param name="observer">Observer.</param>
    public IDisposable Subscribe(IObserver<Unit> observer) {
        // Each instance shows at most once. A later subscriber is completed immediately and
        // nothing is shown.
        if (shown) {
            observer.OnCompleted();
            return Disposable.Empty;
        }
        shown = true;
        // Attached before subscribing to ready, because a replayed ready value calls Show
        // synchronously inside Subscribe.
        ad.OnAdClosed += (sender, _) => {
            if (disposed) { return; }
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        };
        var subscription = ready.Subscribe(_ => {
            ad.Show();
        }, error => {
            try {
                observer.OnError(error);
            } finally {
                // A load failure destroys the ad after the observer is told, even if the observer
                // throws.
                Dispose ();
            }
        });
        // Disposing the returned handle destroys the ad as well as dropping the ready
        // subscription.
        return StableCompositeDisposable.Create(this, subscription);
    }

    /// <summary>
    /// Release ad.
    /// </summary>
    public void Dispose() {
        if (disposed) { return; }
        disposed = true;
        ad.Destroy();
    }
}

/// <summary>
/// Observable interstitial ad in editor.
/// </summary>
public sealed class EditorObservableInterstitialAd : IObservableInterstitialAd {

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorObservableInterstitialAd"/> class.
	/// </summary>
    public EditorObservableInterstitialAd() {}

    /// <summary>
    /// Calls observer's OnNext and OnCompleted methods after 1 second.
    /// </summary>
    /// <param name="observer">Observer.</param>
    public IDisposable Subscribe(IObserver<Unit> observer) {
        // Timer emits once after one second and then completes. This gives the observer the same
        // OnNext then OnCompleted pair as a closed real ad.
        return Observable.Timer(TimeSpan.FromSeconds(1)).AsUnitObservable().Subscribe(observer);
    }

    /// <summary>
    /// Nothing to do.
    /// </summary>
    public void Dispose() {}
}
