/*
 * Buys a stage background either with coins after a Yes/No confirmation or by watching a rewarded
 * video. On success it grants the part, switches the stage's shop entry to its select button,
 * saves, and shows a purchase dialog. Each purchase method returns a cold observable that emits
 * one Unit only when the purchase went through. ToStagePartsKey maps a stage number to the part
 * key that is granted.
 */
using System;
using UniRx;

public static class StagePurchaseUtils
{
    /// <summary>
    /// Coins are spent only after the confirmation passes OK(). An ApiErrorException from
    /// ConsumeCoinsAsync is swallowed, so the sequence completes without a value and the stage is
    /// neither saved nor announced. Other errors reach the subscriber.
    /// </summary>
    public static IObservable<Unit> PurchaseByCoinAsync(int price, int stageNumber)
    {
        return DefaultDialog.ShowDialogAsync(Localization.Get("stage_buy_1",
                                                              true),
                                             Localization.Get("stage_buy_2",
                                                              true),
                                             DialogButtons.YesNo)
                            .OK()
                            .ContinueWith(_ => SingletonMonoBehaviour<GameMaster>.Instance
                                                                                 .ConsumeCoinsAsync(price, "Buy StageBG")
                                                                                 .CatchIgnore((ApiErrorException e) =>
                                                                                 {
                                                                                 }))
                            .Do(_ =>
                            {
                                // Saving happens before the result dialog, which is
                                // fire-and-forget and not waited on.
                                SavePurchasedStage(ToStagePartsKey(stageNumber), stageNumber);
                                DefaultDialog.ShowDialogAsync(Localization.Get("stage_buy_1",
                                                                               true),
                                                              Localization.Get("stage_buy_4",
                                                                               true),
                                                              DialogButtons.OK)
                                             .Subscribe();
                            })
                            .AsUnitObservable();
    }

    public static IObservable<Unit> PurchaseByVideoAsync(int stageNumber)
    {
        var dialog = VideoRewardDialog.Create(Localization.Get("ad_010", true),
                                              "video_stagepurchase_ok",
                                              "video_stagepurchase_cancel");
        // SingleOrDefault yields null when ShowAsync ends without a reward, and Where drops that
        // null, so nothing is saved in that case.
        return VideoAd.ShowAsync(VideoAdConfig.Ads.LoadSpecialStagePurchase(), dialog)
                      .SingleOrDefault()
                      .Where(reward => reward != null)
                      .Do(_ =>
                      {
                          SavePurchasedStage(ToStagePartsKey(stageNumber), stageNumber);
                          DefaultDialog.ShowDialogAsync(Localization.Get("stage_buy_1",
                                                                         true),
                                                        Localization.Get("stage_buy_4",
                                                                         true),
                                                        DialogButtons.OK)
                                       .Subscribe();
                      })
                      .AsUnitObservable();
    }

    /// <summary>
    /// Only shows the notice; no purchase or save happens here.
    /// </summary>
    public static IObservable<Unit> ShowNotEnoughCoinsAsync()
    {
        return DefaultDialog.ShowDialogAsync(Localization.Get("stage_buy_1",
                                                              true),
                                             Localization.Get("stage_buy_3",
                                                              true),
                                             DialogButtons.OK)
                            .AsUnitObservable();
    }

    public static string ToStagePartsKey(int stageNumber)
    {
        // Example: stage 1 gives "923" and stage 3 gives "925".
        return (int.Parse("923") + (stageNumber - 1)).ToString();
    }

    static void SavePurchasedStage(string partsKey, int stageNumber)
    {
        PartsManager.AddMyParts(partsKey, 1);
        // GameObject.Find only finds active objects, so an active object named "AreaType" plus the
        // stage number must exist, or this line throws.
        UnityEngine.GameObject.Find("AreaType" + stageNumber).GetComponent<Jallerio.Remake.Shop.StageItemUi>().ShowSelectButton();
        GameMaster.SetSaveData();
    }
}
