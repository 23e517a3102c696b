/*
 * Greys the button when the video bonus is already on. Otherwise it sets up a click stream: each
 * click plays a sound and shows a rewarded video behind a confirmation dialog. The first click
 * whose ad gives a non-null reward greys the button, turns the bonus on in GameManager and shows a
 * confirmation message.
 */
using System;
using GoogleMobileAds.Api;
using UniRx;
using UniRxExtensions;
using UnityEngine;

public class WorldDetailPanelVideoButton : MonoBehaviour
{
    public UIEventTrigger button;

    private void Start()
    {
        // Here the button is only greyed and no click stream is subscribed, so clicks do nothing
        // on this screen.
        if (GameManager.Instance.IsVideoBonusEnabled)
        {
            DisableButton();
        }
        else
        {
            button.onClick.AsObservable()
                .Do(_ => { SoundManager.PlaySE("ButtonPositive"); })
                .Select(_ =>
                {
                    var rewardDialog = VideoRewardDialog.Create(Localization.Get("ad_006"), "video_zanki_ok",
                        "video_zanki_cancel");
                    return VideoAd.ShowAsync(VideoAdConfig.Ads.LoadStageStart(), rewardDialog)
                        .SingleOrDefault()
                        .Where(reward => reward != null);
                })
                .SwitchFirst()
                .Take(1)
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ =>
                {
                    DisableButton();
                    GameManager.Instance.EnableVideoBonus();
                    DefaultDialog.ShowDialogAsync(Localization.Get("ad_007")).Subscribe();
                });
        }
    }

    /// <summary>
    /// Only recolours every UIBasicSprite under the button; it does not disable the trigger itself.
    /// </summary>
    private void DisableButton()
    {
        foreach (var sprite in button.GetComponentsInChildren<UIBasicSprite>())
        {
            sprite.color = Color.gray;
        }
    }
}
