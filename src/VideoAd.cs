/*
 * Wraps a video ad in a flow that first asks a confirmation for a yes or no answer, then shows the
 * ad with audio muted under a processing dialog, optionally credits the watch-video achievement,
 * and dismisses the dialog before passing on each reward. A VideoAdLoadFailureException becomes a
 * failure dialog and an empty sequence, and a declined confirmation also ends empty.
 */
using System;
using GoogleMobileAds.Api;
using UniRx;
using UnityEngine;

/// <summary>
/// Provides extension methods for video ad.
/// </summary>
public static class VideoAd {

    /// <summary>
    /// Shows video ad.
    /// </summary>
    /// <returns>The observable sequence.</returns>
    /// <param name="videoAd">Video ad.</param>
    /// <param name="ignoreAchievement">Whether ignoring achievement or not.</param>
    public static IObservable<Reward> ShowAsync(this ObservableVideoAd videoAd, IVideoAdConfirmation confirmation, bool ignoreAchievement = false) {
        // Nothing runs until subscription, and each subscription asks the confirmation again; a
        // second show with the same video ad reaches its single-use observable and errors.
        return new ShowVideoObseravable(videoAd, confirmation, ignoreAchievement);
    }

    private class ShowVideoObseravable : IObservable<Reward> {
        private readonly ObservableVideoAd videoAd;
        private readonly IVideoAdConfirmation confirmation;
        private readonly bool ignoreAchievement;

        public ShowVideoObseravable(
            ObservableVideoAd videoAd, IVideoAdConfirmation confirmation, bool ignoreAchievement) {
            this.videoAd = videoAd;
            this.confirmation = confirmation;
            this.ignoreAchievement = ignoreAchievement;
        }

        public IDisposable Subscribe(IObserver<Reward> observer) {
            // A true answer switches to the ad flow and false completes at once; the Catch covers
            // only load failures, so any other error reaches the observer.
            return confirmation.Show()
                .ContinueWith((bool ok) => ok ? ShowVideo() : Observable.Empty<Reward>())
                .Catch<Reward, VideoAdLoadFailureException>(_ => ShowFailureDialog())
                .Subscribe(observer);
        }

        private IObservable<Reward> ShowVideo() {
            // Volume is set back to 1 on completion, error or disposal alike, not to whatever
            // value it had before muting.
            var video = videoAd.ShowAsync().ObserveOnMainThread().DoOnSubscribe(() => {
                AudioListener.volume = 0;
            }).Finally(() => {
                AudioListener.volume = 1;
            });
            // Captured by the callbacks below and still null until the processing dialog is
            // created on subscribe, which is why later steps check it.
            DefaultDialog dialog = null;
            return video.DoOnSubscribe(() => {
                dialog = DefaultDialog.Instantiate(DialogStyle.Processing, string.Empty, string.Empty);
                dialog.Show();
            })
            .ContinueWith(reward => {
                if (ignoreAchievement) { return Observable.Return(reward); }
                // Only ApiErrorException from the achievement update is swallowed so the reward
                // still flows; other errors propagate.
                return SingletonMonoBehaviour<GameMaster>.Instance.UpdateAchievement(
                    GameMaster.Achievement.WatchVideo, 1)
                    .Select(_ => reward)
                    .Catch<Reward, ApiErrorException>(_ => Observable.Return(reward));
            })
            .ContinueWith(reward => {
                // A Unity object tests false when null or destroyed.
                if (dialog) {
                    return dialog.DismissAsync(false).Select(_ => reward);
                }
                return Observable.Return(reward);
            })
            .ObserveOnMainThread()
            .Finally(() => {
                // Also runs after errors or disposal, where the dismissal above never ran, so the
                // dialog is closed here as well.
                if (dialog) {
                    dialog.Dismiss(true);
                    DialogManager.DestroyDialogAnime();
                }
            });
        }

        /// <summary>
        /// Emits no reward: after the user closes the dialog the sequence completes empty.
        /// </summary>
        private static IObservable<Reward> ShowFailureDialog() {
            return DefaultDialog.ShowDialogAsync(
                Localization.Get("video_ad_failure"), 
                string.Empty, 
                DialogButtons.OK)
                .ContinueWith(_ => Observable.Empty<Reward>());
        }
    }
}
