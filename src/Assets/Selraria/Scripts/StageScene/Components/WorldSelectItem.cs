/*
 * Shows one world as a card. SetWorldData fills the title, creator, play count, clear rate,
 * stage-count icons and like count from a server dictionary. The clear flag and button caption
 * follow the TypeEnum passed in. OnClickPlayButton stores the dictionary in
 * GameMaster.GameDetailData and hands the built WorldData to SelectedDelegate. In the Main scene,
 * Start also wires the play button to a rewarded-video pickup flow and the card's own UIButton to
 * a stop-publishing flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UniRx;
using UniRxExtensions;
using UnityEngine;
using Utilities.Nintsuku;

using Jallerio.Remake.RandomPickup;
using UnityEngine.SceneManagement;

public class WorldSelectItem : MonoBehaviour
{
	public UILabel lblTitle;
	public UILabel lblCreatorName;
	public UILabel lblPlayCount;
	public UILabel lblClearPercent;
	public UILabel lblStageId;
	public UISprite createrSprite;

	public GameObject clearFlag;
	public UISprite[] sprites;


	public UIButton playButton;
	[SerializeField]
	private UILocalize _buttonLocalize;
	[SerializeField]
	private UILabel _linekeUiLabel;

	private WorldData worldData;
	private IDictionary detailData;

	public SelectedDelegateEvent SelectedDelegate;

	public void SetWorldData(IDictionary detailData, TypeEnum @enum)
	{
		// In offline mode the card hides itself and selects at once. It uses whatever worldData
		// and detailData an earlier call left, possibly null.
		if (GameMaster.Instance.isOfflineMode)
		{
			gameObject.SetActive(false);
			OnClickPlayButton();
			return;
		}

		this.detailData = detailData;
		var wd = new WorldData();
		wd.id = (string)detailData["game_id"];
		wd.name = (string)detailData["name"];
		lblStageId.text = "ID:" + wd.id;
		string userName = (string)detailData["username"];
		wd.user_name = userName;
		var playCount = int.Parse((string)detailData["play_count"]);
		var clearCount = int.Parse((string)detailData["clear_count"]);
		// "clear" must parse as an integer; only 1 counts as cleared.
		var isCleaed = int.Parse((string)detailData["clear"]) == 1;

		if (detailData["stage_count"] != null)
		{
			// A value such as "3_5" with four sprites names sprites 0 and 1 "Btn_Word_3" and
			// "Btn_Word_5" and hides sprites 2 and 3.
			var stageCounts = ((string)detailData["stage_count"]).Split('_');
			for (int i = 0; i < sprites.Length; i++)
			{
				if (stageCounts.Length - 1 < i)
				{
					sprites[i].gameObject.SetActive(false);
				}
				else
				{
					sprites[i].spriteName = "Btn_Word_" + stageCounts[i];
				}
			}
		}
		worldData = wd;
		lblTitle.text = worldData.name;
		SetLike(detailData);
		ChangeSuperPlayer();

		if (!string.IsNullOrEmpty(userName))
		{
			lblCreatorName.text = userName;
		}
		else
		{
			// With no creator name, the label's parent object is hidden instead.
			lblCreatorName.parent.gameObject.SetActive(false);
		}

		lblPlayCount.text = playCount.ToString("#,0");

		// Shows "-" when either count is zero, so the clear rate is only computed with plays and
		// clears both above zero.
		if (clearCount == 0 || playCount == 0)
			lblClearPercent.text = "-";
		else
			lblClearPercent.text = Common.GetClearPerString(playCount, Common.GetClearPer(clearCount, playCount));

		clearFlag.gameObject.SetActive(true);

		switch (@enum)
		{
			case TypeEnum.Search:
				_buttonLocalize.key = Localization.Get("footer_2");
				// The flag colour and text depend on whether the player has cleared this world.
				clearFlag.GetComponent<UISprite>().color =
					isCleaed
						? new Color(0.9375f, 0.75f, 0.0625f)
						: new Color(0.98828125f, 0.59375f, 0.02734375f);

				clearFlag.GetComponentInChildren<UILabel>().text =
					Localization.Get(isCleaed
						// クリアできる
						? "world_search_screen_user_world_tab_play_preparation_screen_2"
						// クリアできない
						: "world_search_screen_user_world_tab_play_preparation_screen_1");
				break;
			case TypeEnum.Closed:
				_buttonLocalize.key = Localization.Get("edit_preparation_stage_detail_screen_12");
				clearFlag.GetComponent<UISprite>().color = new Color(0.09765625f, 0.7109375f, 0.00390625f);
				clearFlag.GetComponentInChildren<UILabel>().text = Localization.Get("Unpublished");
				break;
			case TypeEnum.Published:
				_buttonLocalize.key = Localization.Get("world_search_screen_user_world_tab_top_screen_7");
				// For published worlds the clear flag is hidden entirely.
				clearFlag.gameObject.SetActive(false);

				break;
			default:
				// Any other value throws, after the labels above have already been filled.
				throw new ArgumentOutOfRangeException("enum", @enum, null);
		}
	}


	void ChangeSuperPlayer()
	{
	}

	void SetLike(IDictionary detailData)
	{
		var good = int.Parse((string)detailData["like_count"]);
		_linekeUiLabel.text = good.ToString("#,0");
	}

	// **************ボタンアクション***************
	public void OnClickPlayButton()
	{
		// GameDetailData is stored only when a delegate is attached.
		if (SelectedDelegate != null)
		{
			GameMaster.Instance.GameDetailData = detailData;
			SelectedDelegate(worldData);
		}
	}

	// 取り消すボタンが押されたとき
	public void OnClickStopButton()
	{
		// Acts only in MainLogic's delete mode. After confirmation it sends the world's game_id as
		// "stage_id" to /games/stop. On response it stores the new token and refreshes the public
		// world list.
		var mainLogic = FindObjectOfType<MainLogic>();
		if (!mainLogic.isDeleteMode) return;
		var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("edit_preparation_world_deleting_screen"),
			string.Empty);
		dialog.AddCancelButton();
		dialog.AddOKButton(() =>
		{
			var parameters = new Dictionary<string, string>{
				{"access_token",string.Empty+GameMaster.Instance.access_token},
				{"stage_id",string.Empty+(string)detailData["game_id"]}
			};

			ApiManager.Request(this, "/games/stop", parameters,
				response =>
				{
					var dataProvider = (IDictionary)Json.Deserialize(response.text);
					GameMaster.Instance.access_token = (string)dataProvider["access_token"];
					FindObjectOfType<MainLogic>().ShowPublicWorld();
				});
		});
		dialog.Show();
	}

	private void Start()
	{
		// mainくらいでやんねーとぬるぽるぽ。
		if (SceneManager.GetActiveScene().name != "Main") return;


		// Each click shows a reward dialog. A granted reward leads to a pickup request for this
		// world, then the ad_009 message. ApiErrorException is caught inside the inner stream, so
		// it does not end the click subscription. With no Take(1), a pickup can follow every
		// rewarded click.
		playButton.onClick.AsObservable()
			.Select(_ =>
			{
				var rewardDialog = VideoRewardDialog.Create(Localization.Get("ad_008"), "video_pickup_ok", "video_pickup_cancel");
				return VideoAd.ShowAsync(VideoAdConfig.Ads.LoadStagePickup(), rewardDialog)
					.SingleOrDefault()
					.Where(reward => reward != null)
					.ContinueWith(__ =>
						ObservableApis
							.PickupStage(GameMaster.Instance, worldData.id)
							.CatchIgnore((ApiErrorException e) =>
							{
								// ignore error
							}))
					.ContinueWith(__ => DefaultDialog.ShowDialogAsync(Localization.Get("ad_009")));
			})
			.SwitchFirst()
			.TakeUntilDestroy(gameObject)
			.Subscribe();

		// Registers the stop flow on the card's own UIButton, in the Main scene only.
		gameObject.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnClickStopButton"));
	}

	public delegate void SelectedDelegateEvent(WorldData data);

	/// <summary>
	/// Search shows the cleared state, Closed marks the world unpublished, and Published hides the
	/// flag.
	/// </summary>
	public enum TypeEnum
	{
		Search,
		Closed,
		Published
	}
}
