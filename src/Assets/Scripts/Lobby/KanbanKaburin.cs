/*
 * Lets the player tap a signboard to watch a rewarded video ad for free coins. This is limited by
 * a persisted cooldown timer whose window and count come from RemoteConfig. The timer's
 * available-count stream switches the kaburin animation between its watchable and unwatchable
 * states. A per-frame observable fires when a tap hits the board and an ad may be watched. It
 * shows a confirmation dialog and the ad. Only a non-null reward grants coins, consumes a watch
 * and rerolls the next reward type.
 */
using GoogleMobileAds.Api;
using System;
using UniRx;
using UniRxExtensions;
using UnityEngine;

public class KanbanKaburin : MonoBehaviour
{
    // ドラッグしているときに当たっているかをみる用のカメラ
    public Camera rayCamera;
    /// <summary>
    /// Holds the SpriteStudio animation that RefreshKaburin switches.
    /// </summary>
    public GameObject kaburin;
    /// <summary>
    /// The reward offered by the next ad. It is rerolled after each successful watch.
    /// </summary>
    RewardType nextRewardType;
    VideoAdCooldownTimer cooldownTimer;

    void OnDestroy()
    {
        // The timer is created in Start, so it can still be null if the object is destroyed before
        // Start runs.
        if (cooldownTimer == null) return;
        cooldownTimer.Dispose();
    }

    void Start()
    {
        nextRewardType = Utils.RandomRewardType();
        cooldownTimer = new VideoAdCooldownTimer(
            "videocd_kanbankaburin_count",
            "videocd_KanbanKaburin_time",
            TimeSpan.FromMinutes(RemoteConfig.VideoKanbanKaburinCooldownMinutes()),
            RemoteConfig.VideoKanbanKaburinAdsPerCooldown());
        // StartWith emits the current count, so the animation is set once at startup as well as on
        // each change.
        cooldownTimer.ObserveAvailableCountChanged()
            .StartWith(cooldownTimer.AvailableCount)
            .TakeUntilDestroy(gameObject)
            .SubscribeWithState(this, (_, self) => { self.RefreshKaburin(); });

        Observable
            .EveryUpdate()
            .Where(_ => !GameMaster.IsProvisional && this.enabled && cooldownTimer.CanWatch && DetectClick())
            .Select(_ => Utils.ShowVideoAd(nextRewardType).Select(reward => Tuple.Create(reward, nextRewardType)))
            .SwitchFirst()
            .TakeUntilDestroy(gameObject)
            .Subscribe(tuple =>
            {
                // The next reward is only rerolled and the cooldown only consumed when ShowResult
                // reports a granted reward.
                if (Utils.ShowResult(tuple))
                {
                    nextRewardType = Utils.RandomRewardType();
                    cooldownTimer.OnWatched();
                    RefreshKaburin();
                }
            });
    }

    bool DetectClick()
    {
        // The chain returns false when there is no touch, when the tap hits layer 18 through
        // DefaultUICamera, or when the 2D ray through rayCamera on layer 17 misses the object
        // named KanbanView.
        var pos = TouchUtils.GetTouchPosition();
        if (pos != null)
        {
            var isDefaultUICameraUI = false;
            var ray = GameObject.Find("DefaultUICamera").GetComponent<Camera>().ScreenPointToRay(pos.Value);
            if (Physics.Raycast(ray.origin, ray.direction, Mathf.Infinity, 1 << 18))
            {
                isDefaultUICameraUI = true;
            }
            if (!isDefaultUICameraUI)
            {
                ray = rayCamera.ScreenPointToRay(pos.Value);
                var hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, 1 << 17);
                if (hit.collider && hit.collider.gameObject.name == "KanbanView")
                {
                    return true;
                }
            }
        }
        return false;
    }

    // おさわり可不可の表示を変更
    void RefreshKaburin()
    {
        if (cooldownTimer.CanWatch)
        {
            kaburin.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay(0);
        }
        else
        {
            kaburin.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay(1, 1);
        }
    }

    /// <summary>
    /// Candies is the only member, so the throwing default branches in Utils cannot be reached.
    /// </summary>
    enum RewardType
    {
        Candies,
    }

    static class Utils
    {
        public static RewardType RandomRewardType()
        {
            return RewardType.Candies;
        }

        /// <summary>
        /// Builds the dialog message from the coin amount and shows the ad. SingleOrDefault reduces
        /// the stream to one value, or to null if it completes empty, which ShowResult treats as a
        /// cancel.
        /// </summary>
        public static IObservable<Reward> ShowVideoAd(RewardType rewardType)
        {
            string message;
            switch (rewardType)
            {
                case RewardType.Candies:
                    message = string.Format(Localization.Get("ad_002"), RemoteConfig.VideoKanbanKaburinCoins());
                    break;
                default:
                    throw new InvalidOperationException();
            }
            var dialog = VideoRewardDialog.Create(
                message,
                "video_kanban_ok",
                "video_kanban_cancel");
            return VideoAd.ShowAsync(VideoAdConfig.Ads.LoadKanbanKaburin(), dialog, false)
                .SingleOrDefault();
        }

        /// <summary>
        /// Returns true as soon as the reward dialog is shown. Coins are granted later, in the
        /// dialog callback.
        /// </summary>
        public static bool ShowResult(Tuple<Reward, RewardType> tuple)
        {
            if (tuple.Item1 == null)
            {
                Debug.Log("Video ad is canceled.");
                return false;
            }
            switch (tuple.Item2)
            {
                case RewardType.Candies:
                    var coins = RemoteConfig.VideoKanbanKaburinCoins();
                    var message = string.Format(Localization.Get("ad_003"), coins);
                    DefaultDialog.ShowDialog(message, string.Empty, () =>
                    {
                        // CatchIgnore swallows API errors, so a failed grant skips the achievement
                        // refresh without surfacing an error.
                        SingletonMonoBehaviour<GameMaster>.Instance.AddFreeCoinsAsync(coins)
                        .CatchIgnore((ApiErrorException _) => { })
                        .Subscribe(_ =>
                        {
                            var myPageLogic = FindObjectOfType<MyPageLogic>();
                            // MyPageLogic may not be in the scene, in which case only the coins
                            // are granted.
                            if (myPageLogic != null)
                            {
                                myPageLogic.GetAchievement();
                            }
                        });
                    }, null);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            return true;
        }
    }
}
