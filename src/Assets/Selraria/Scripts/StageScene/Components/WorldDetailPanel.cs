/*
 * Shows a world's details before play. FetchGameDetailList asks the server for the detail and
 * keeps the refreshed access token. It stores the response as a one-element list in
 * GameMaster.GameDetail. Start feeds that list to SetNewWorldDetail, which fills the fastest-time
 * and first-clear labels. It also refreshes the embedded WorldSelectItem from
 * GameMaster.GameDetailData. The static helpers load world JSON into WorldManager and put a
 * confirmation dialog in front of play when the Main scene is loaded.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jallerio.Remake.PlayPreTop;
using UniRxExtensions;
using UnityEngine;
using UniRx;
using Jallerio.Remake.UI;
using Utilities.Nintsuku;

public class WorldDetailPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel _fastestRewardLabel;
    [SerializeField]
    private UILabel _fastestTimeLabel;
    [SerializeField]
    private UILabel _fastestUserLabel;
    [SerializeField]
    private UILabel _firstClearLabel;
    [SerializeField]
    private UILabel _firstClearUserLabel;
    [SerializeField]
    private PlayPreTopItem _playPreTopItem;
    [SerializeField]
    private WorldSelectItem _selectItem;

    private IDictionary detailData;

    [Header("デバッグ")]
    public GameObject debugButton;
    public VoidDelegate PlayDelegate;
    public UIButton recButton;

    /// <summary>
    /// The panel is shown and its UIPanel enabled before the input checks, so a null list or
    /// offline mode shows the panel with its previous labels.
    /// </summary>
    public void SetNewWorldDetail(IList gameDetailList)
    {
        GetComponent<UiChanger>().Show();

        var username = string.Empty;
        var besttime = string.Empty;
        var besttimeUserId = string.Empty;
        var besttimeUsername = string.Empty;
        var userBesttime = string.Empty;
        var good = 0;
        var bad = 0;
        gameObject.SetActive(true);

        gameObject.GetComponent<UIPanel>().enabled = true;

        if (gameDetailList == null || GameMaster.Instance.isOfflineMode) return;
        detailData = null;
        // Only the last entry is used. The list built by FetchGameDetailList holds exactly one.
        foreach (IDictionary data in gameDetailList)
        {
            detailData = data;
        }

        username = (string)detailData["username"];
        besttime = (string)detailData["besttime"];
        besttimeUserId = (string)detailData["besttime_user_id"];
        besttimeUsername = (string)detailData["besttime_username"];
        userBesttime = (string)detailData["user_besttime"];
        good = int.Parse((string)detailData["like_count"]);
        bad = int.Parse((string)detailData["bad_count"]);

        if (!string.IsNullOrEmpty(besttime))
        {
            _fastestUserLabel.text = besttimeUsername;
            // Remove(0, 3) drops the first three characters, so a non-empty besttime must be at
            // least three characters long.
            _fastestTimeLabel.text = besttime.Remove(0, 3);
        }
        else {
            _fastestTimeLabel.text = "--:--.--";
            _fastestUserLabel.text = string.Empty;
        }
        var clear_count = int.Parse((string)detailData["clear_count"]);
        if (clear_count == 0)
        {
            var play_count = int.Parse((string)detailData["play_count"]);
            // With no clears yet, the label shows a reward of (play_count + 1) * 100, grouped in
            // the current culture. For example, play_count 24 gives 2500, shown as "2,500".
            _firstClearLabel.text = ((play_count + 1) * 100).ToString("#,0");
            _firstClearUserLabel.text = string.Empty;
        }
        else {
            _firstClearLabel.text = Localization.Get("Achieved");
            _firstClearUserLabel.text = string.Empty;
        }

        // The item is filled from GameMaster.GameDetailData, not from the list passed in.
        // SetWorldItem then does the same again from Start.
        _selectItem.SetWorldData(GameMaster.Instance.GameDetailData, WorldSelectItem.TypeEnum.Search);
    }

    void Start()
    {
        // Runs the detail fill first, then SetWorldItem, which greys the record button and fills
        // the item a second time.
        SetNewWorldDetail(GameMaster.Instance.GameDetail);
        SetWorldItem();
    }

    public void SetWorldItem()
    {
        // While Everyplay is recording, the record button gets the grey sprite.
        if (Everyplay.IsRecording())
        {
            recButton.normalSprite = "Btn_Mini_Gray";
        }
        _selectItem.SetWorldData(GameMaster.Instance.GameDetailData, WorldSelectItem.TypeEnum.Search);

    }

    // ***********ゲーム詳細情報を取得****************
    public static void FetchGameDetailList(string worldId, Action<IList> finished)
    {
        var parameters = new Dictionary<string, string>{
            {"access_token",string.Empty+GameMaster.Instance.access_token},
            {"game_id",string.Empty+worldId}
        };

        ApiManager.Request(GameMaster.Instance, "/games/detail", parameters, response =>
        {
            // The same response text is parsed twice. Once as an object, to store the new
            // access_token before the callback runs. Once wrapped in brackets, so the object
            // becomes a one-element list in the shape SetNewWorldDetail expects.
            var dataProvider = (IDictionary)Json.Deserialize(response.text);
            GameMaster.Instance.access_token = (string)dataProvider["access_token"];

            var gameDetailList = (IList)Json.Deserialize("[" + response.text + "]");
            GameMaster.Instance.GameDetail = gameDetailList;
            finished(gameDetailList);
        });
    }

    public static void SetWorldInfomations(IDictionary dictionary)
    {
        // "games" holds a JSON string that JsonMapper turns into WorldData. SetWorldData must run
        // first, because the lines below write into whatever GetWorldData returns.
        WorldManager.SetWorldData(JsonMapper.ToObject<WorldData>((string)dictionary["games"]));
        Debug.Log("stageCount = " + WorldManager.GetWorldData().StageDatas.Count);
        WorldManager.GetWorldData().id = (string)dictionary["game_id"];
        WorldManager.GetWorldData().user_id = (string)dictionary["user_id"];
        WorldManager.GetWorldData().favorite = (string)dictionary["favorite"];
        WorldManager.GetWorldData().bad = (string)dictionary["bad"];
        WorldManager.GetWorldData().follow = (string)dictionary["follow"];
    }

    public static void ShowGotoStageDialog(Action okAction)
    {
		// A null action is replaced by a no-op, so both branches below can call it without a
		// check.
		if (okAction == null)
			okAction = () =>
			{
			};
        // During a fade it returns before any sound or state change. Otherwise
        // GameManager.WorldStart and Retry = false run before the dialog appears, not when its
        // button is pressed.
        if (FadeManager.IsFading) return;
        SoundManager.PlaySE("ButtonPositive");
        GameManager.WorldStart();
        SingletonMonoBehaviour<GameManager>.Instance.Retry = false;
        // In the Main scene the action waits for the single start button of a confirmation dialog.
        // In other scenes it runs at once.
        if (Application.loadedLevelName == "Main")
        {
            var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("WorldTest_Play_Title"), Localization.Get("WorldTest_Play_Message"));
            dialog.AddButton(DDButtonColor.White, DDBIcon.Non, Localization.Get("LevelStart"), () =>
            {
                okAction();
            });
            dialog.Show();
        }
        else
        {
            okAction();
        }
    }

    public void OnClickDetailClose()
    {
        SoundManager.PlaySE("CloseWindow");
        GetComponent<UiChanger>().Hide();
    }

    public void OnClickShare()
    {
        SoundManager.PlaySE("ButtonPositive");
        Common.ShareGame("1");
    }

    public void SetDepth(int depth)
    {
        gameObject.GetComponent<UIPanel>().depth = depth;
    }

    /// <summary>
    /// Follows the same steps as ShowGotoStageDialog, but the action is PlayDelegate. It is skipped
    /// when no delegate is set.
    /// </summary>
    public void OnClickWorldPlay()
    {
        if (FadeManager.IsFading) return;
        SoundManager.PlaySE("ButtonPositive");
        GameManager.WorldStart();
        SingletonMonoBehaviour<GameManager>.Instance.Retry = false;
        if (Application.loadedLevelName == "Main")
        {
            var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("WorldTest_Play_Title"), Localization.Get("WorldTest_Play_Message"));
            dialog.AddButton(DDButtonColor.White, DDBIcon.Non, Localization.Get("LevelStart"), () =>
            {
                if (PlayDelegate != null)
                {
                    PlayDelegate();
                }
            });
            dialog.Show();
        }
        else if (PlayDelegate != null)
        {
            PlayDelegate();
        }
    }

    /// <summary>
    /// After OK, copies every stage of the world currently held by WorldManager, then shows a
    /// notification for 2 seconds.
    /// </summary>
    public void DebugStageDownload()
    {
        var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, "ステージをダウンロードします。", "※デバッグ用の機能です。");
        dialog.AddCancelButton();
        dialog.AddOKButton(() =>
        {
            foreach (StageData stage in WorldManager.GetWorldData().StageDatas)
            {
                WorldManager.CopyStage(stage);
            }
            DefaultDialog.ShowNotification("ステージをダウンロードしました。", string.Empty, 2f, null);
        });
        dialog.Show();
    }
}
