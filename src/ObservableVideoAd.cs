using System;
using GoogleMobileAds.Api;
using UniRx;

/// <summary>
/// Observable video ad.
/// </summary>
public class ObservableVideoAd : IDisposable {

    // true when this instance has been disposed
    private bool disposed;

    // Whether the ad display is in progress.
    // Ensure that max one ad will be displayed at a time on the app.
    private static bool busy = false;

    private readonly ShowObservable show;
    /// <summary>
    /// Holds the last load result, so late subscribers and SkipUntil see a load that has already
    /// happened.
    /// </summary>
    private ReplaySubject<Unit> ready = new ReplaySubject<Unit>(1);
    private IDisposable adLoadedSubscription;
    private IDisposable adFailedToLoadSubscription;

    private class ShowObservable : IObservable<Reward> {

        private readonly ObservableVideoAd videoAd;

        // can be called only once per instance
        private bool used = false;

        public ShowObservable(ObservableVideoAd videoAd) {
            this.videoAd = videoAd;
        }

        /// <summary>
        /// Show this instance.
        /// </summary>
        public IDisposable Subscribe(IObserver<Reward> observer) {
            // Ensure that max one ad will be displayed at a time on the app.
            if (ObservableVideoAd.busy) {
                observer.OnError(new InvalidOperationException("VideoAd is busy."));
                return Disposable.Empty;
            }

            // Busy is checked first, so a used instance still reports busy while another ad is
            // showing.
            if (used) {
                observer.OnError(new InvalidOperationException("This video ad instance has been used."));
                return Disposable.Empty;
            }
            // Set before any subscription, because a replayed ready value can call Show
            // synchronously from within this method.
            ObservableVideoAd.busy = true;
            used = true;

            // Created empty so each observer has a cancel handle now. If one cancels before
            // assignment, the composite assigned later is disposed at once.
            var subscription = new SingleAssignmentDisposable();

            var readyCleanUp = videoAd.ready.Subscribe(new ReadyObserver(observer, subscription));

            // Rewarded and closed events raised by the shared singleton before this ad is ready
            // are dropped. Since ready replays, an already loaded ad opens the gate immediately.
            var rewardCleanUp = RewardBasedVideoAd.Instance.OnAdRewardedAsObservable()
                .SkipUntil(videoAd.ready)
                .Subscribe(new RewardObserver(observer, subscription));

            var closeCleanUp = RewardBasedVideoAd.Instance.OnAdClosedAsObservable()
                .SkipUntil(videoAd.ready)
                .Subscribe(new CloseObserver(observer, subscription));

            // BusyRestoration is part of the composite, so busy is cleared on close, on error, or
            // when the caller disposes.
            subscription.Disposable = StableCompositeDisposable.Create(
                new BusyRestoration (),
                readyCleanUp,
                rewardCleanUp,
                closeCleanUp);

            return subscription;
        }

        // Show ad when the videoAd is ready.
        private class ReadyObserver : IObserver<Unit> {

            private readonly IObserver<Reward> observer;
            private readonly ICancelable cancel;

            public ReadyObserver(IObserver<Reward> observer, ICancelable cancel) {
                this.observer = observer;
                this.cancel = cancel;
            }

            /// <summary>
            /// The ad was loaded into the shared singleton by the constructor, so Show goes through
            /// the same instance.
            /// </summary>
            public void OnNext(Unit _) {
                RewardBasedVideoAd.Instance.Show();
            }

            // [Finally] -> observer
            public void OnError(Exception error) {
                try {
                    observer.OnError(error);
                } finally {
                    cancel.Dispose();
                }
            }

            // do nothing since video ad never completes.
            public void OnCompleted() {}
        }

        // Notify event pattern when rewarded.
        private class RewardObserver : IObserver<EventPattern<Reward>> {

            private readonly IObserver<Reward> observer;
            private readonly ICancelable cancel;

            public RewardObserver(IObserver<Reward> observer, ICancelable cancel) {
                this.observer = observer;
                this.cancel = cancel;
            }

            public void OnNext(EventPattern<Reward> eventPattern) {
                observer.OnNext(eventPattern.EventArgs);
            }

            // [Finally] -> observer
            public void OnError(Exception error) {
                try {
                    observer.OnError(error);
                } finally {
                    cancel.Dispose();
                }
            }

            // do nothing since video ad never completes.
            public void OnCompleted() {}
        }

        // Report completion when video ad is closed.
        private class CloseObserver : IObserver<EventPattern<EventArgs>> {

            private readonly IObserver<Reward> observer;
            private readonly ICancelable cancel;

            public CloseObserver(IObserver<Reward> observer, ICancelable cancel) {
                this.observer = observer;
                this.cancel = cancel;
            }

            // [Finally] -> observer -> OnCompleted
            public void OnNext(EventPattern<EventArgs> eventPattern) {
                try {
                    observer.OnCompleted();
                } finally {
                    cancel.Dispose();
                }
            }

            // [Finally] -> observer
            public void OnError(Exception error) {
                try {
                    observer.OnError(error);
                } finally {
                    cancel.Dispose();
                }
            }

            // do nothing since observer already completed or has been finalized
            public void OnCompleted() {}
        }

        // Restore ObservableVideoAd.busy
        private class BusyRestoration : IDisposable {
            
            /// <summary>
            /// Makes repeated disposal clear busy only once.
            /// </summary>
            private bool disposed;
            
            public void Dispose() {
                if (disposed) { return; }
                disposed = true;
                ObservableVideoAd.busy = false;
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObservableVideoAd"/> class.
    /// </summary>
    /// <remarks>
    /// Do not subscribe more than one observers at a time using a static instance of ObservableVideoAd.
    /// </remarks>
    public ObservableVideoAd(string adUnitId) {
        show = new ShowObservable(this);

        var rewardBasedVideoAd = RewardBasedVideoAd.Instance;
        // These listen to the shared singleton, so a load finished by any request, not only the
        // one made here, marks this instance ready. The instance is passed as state rather than
        // captured in a closure.
        adLoadedSubscription = rewardBasedVideoAd.OnAdLoadedAsObservable().SubscribeWithState(this, (_, self) => {
            self.OnAdLoaded();
        });
        adFailedToLoadSubscription = rewardBasedVideoAd.OnAdFailedToLoadAsObservable().SubscribeWithState(this, (x, self) => {
            self.OnAdFailedToLoad(x);
        });
        // Requested after both handlers are attached, so a fast load or failure is not missed.
        rewardBasedVideoAd.LoadAd(new AdRequest.Builder().Build(), adUnitId);
    }

    /// <summary>
    /// Show this instance.
    /// </summary>
    /// <returns>Observable sequence.</returns>
    /// <remarks>
    /// Do not call this method more than once per instance.
    /// </remarks>
    public IObservable<Reward> ShowAsync() {
        return show;
    }

    public void Dispose() {
        if (disposed) { return; }
        disposed = true;
        ready.Dispose();
        // Detaches from the singleton's events, so this instance stops reacting to later loads.
        adLoadedSubscription.Dispose();
        adFailedToLoadSubscription.Dispose();
    }

    // Notify that the ad is ready.
    private void OnAdLoaded() {
        ready.OnNext(Unit.Default);
        // Completing after the value lets later subscribers receive the replayed value followed by
        // completion. ReadyObserver ignores the completion.
        ready.OnCompleted();
    }

    // Notify that an error has occured while ad loading.
    private void OnAdFailedToLoad(EventPattern<AdFailedToLoadEventArgs> eventPattern) {
        // A distinct type, so callers can catch load failures separately from other errors.
        ready.OnError(new VideoAdLoadFailureException(eventPattern.EventArgs.Message));
    }
}

/// <summary>
/// An exception that is thrown if an error occurs while video ad loading.
/// </summary>
public class VideoAdLoadFailureException : Exception {
    public VideoAdLoadFailureException(string message) : base(message) {}
}
