/*
 * Runs the stage-clear result screen. Init plays a result animation that a tap can cut short, and
 * the Official search path then waits in a loop for taps that change scene. Otherwise Init shows
 * the UI, starts the treasure-box and coin count-up coroutines, adds up and clears the stage
 * times, and for user, story and event modes posts the clear to the server. That response fills in
 * creator details, works out the bonus coins, and then sends an achievement request whose reply
 * adds the coins and may ask for a review. Each server reply replaces the shared access token, and
 * the click handlers for like, report, follow, share, movie, retry and return send their own
 * requests.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRxExtensions;
using Utilities.Nintsuku;
using Jallerio.Remake.StageSelect;

public class WorldClearLogic : BaseLogic
{
	#region ステージ共通
	/// <summary>
	/// Parent under which the item detail panel is placed.
	/// </summary>
	public GameObject mainUIRoot;
	public GameObject dropItemPref;

	[Header("【共通】")]
	public UILabel lblWorldName;
	public GameObject btnClearOpen;
	public UIGrid gridDropItems;
	public UILabel lblClearTime;
	public UILabel lblBestTime;
	public NumberLabelTweener lblCoinCount;
	public UIButton btnReturn;
	public WorldClearKanbanKaburin kanbanKaburin;
	#endregion

	NewPartsDetailPanel detailPanel;

	[Header("アイテム詳細")]
	public NewPartsDetailPanel DetailPanelPref;

	#region ユーザー作成ステージ用
	[Header("【ユーザーステージ用】")]
	public GameObject userFollowFrame;
	public UILabel lblCreaterName;
	public UISprite imgIcon;
	public UITexture texIcon;
	public UIButton btnLike;
	public UIButton btnBad;
	public UIButton btnFollow;
	public UILabel lblFollow;
	public UIButton btnShare;
	public UIButton btnMovie;
	public GameObject firstClear;
	public GameObject bestTime;
	public GameObject firstPlay;
	public UILabel localFirstPlayLabel;
	public UILabel globalFirstPlayLabel;
	public UILabel bestTimeLabel;
	public UILabel StageLabel;
	/// <summary>
	/// The three bonus amounts are added to totalCoin and shown as "x100" on their badges.
	/// </summary>
	private const int BEST_TIME_COINS = 100;
	private const int GLOBAL_FIRST_PLAY_COINS = 100;
	private const int LOCAL_FIRST_PLAY_COINS = 100;

	bool isFollow = false;
	#endregion
	#region オフライン

	[Header("オフライン")]
	public UILabel lblTitle = null;
	public UILabel lblOfflineTitle = null;

	#endregion

	/// <summary>
	/// Lowest coin amount for a clear: if TotalGetCoin returns 40, the screen counts 100.
	/// </summary>
	private const int MIN_STAGE_COINS = 100;

	/// <summary>
	/// Becomes true one frame after OpenTreasureBox starts, and OnClickOpening checks it.
	/// </summary>
	bool isOpenFinish = false;
	bool doSkip = false;

	bool favorite_status = false;

	/// <summary>
	/// First holds the server's personal best with its "00:" prefix, then is rewritten to the short
	/// form shown on screen.
	/// </summary>
	private string user_besttime_date = string.Empty;

	/// <summary>
	/// These three hold "1" or "0" strings copied from the game detail.
	/// </summary>
	private string follow = string.Empty;
	private string favorite = string.Empty;
	private string bad = string.Empty;

	bool isFirstClear = false;
	/// <summary>
	/// Set by the clear response, and CoinCountUP only reads it if that response has arrived before
	/// the count-up ends.
	/// </summary>
	string firstClearBonus;

	public Script_SpriteStudio_ControlPrefab resultAnimation;
	public Transform animationParent;
	public GameObject UIParent;

	public GameObject Offline;

	protected override void Start()
	{
		base.Start();
		// Runs the Init coroutine as an observable that stops when this object is destroyed.
		Init().ToObservable().TakeUntilDestroy(gameObject).Subscribe();
	}

	IEnumerator Init()
	{
		var waitTime = 2.5f;

		// Always true, so the movie button shows only when Movie.IsRecOn() is also true.
		var isMoviewState = true;

		// ステージ終了中は操作禁止にする
		GameManager.GamePlayWaiting(true);
		//リザルトアニメーション
		if (FindObjectOfType<SoundManager>() != null)
		{
			SoundManager.PlayBGM("Result", 0.9f);
		}

		float time = 0;
		// This instance is destroyed as soon as the wait below ends.
		var animation = Instantiate(this.resultAnimation, this.animationParent) as Script_SpriteStudio_ControlPrefab;
		// Waits up to 2.5 seconds, and a mouse or touch press ends the wait early.
		while (time < waitTime)
		{
			time += Time.deltaTime;
			if (Input.GetMouseButtonDown(0))
			{
				break;
			}
			yield return 0;
		}
		Destroy(animation.gameObject);
		SoundManager.PlaySE("WorldClear002");

		// Official content takes this branch and never reaches the result UI below.
		if (Jallerio.Remake.StageSelect.SearchManagementPrefs.LastSearchContent == Jallerio.Remake.StageSelect.StageSearchApi.SearchContentEnum.Official)
		{
			SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode = false;
			Offline.SetActive(true);

			if (Jallerio.Remake.StageSelect.SearchManagement.fromTitle)
            {
				lblOfflineTitle.gameObject.transform.parent.gameObject.SetActive(true);
			}
            else
            {
				lblTitle.gameObject.transform.parent.gameObject.SetActive(true);
            }

			// The loop never exits: every tap calls myLoadLevel, so frames keep running until the
			// scene change destroys this object.
			while (true)
            {
				if (Input.GetMouseButtonDown(0))
                {
					//load StageSelect scene
					if (GameMaster.GetGameMode() == GameMode.Tutorial)
					{
						myLoadLevel("Mypage", 0.3f);
					}
					else
					{
						myLoadLevel("Select", 0.3f);
					}
				}

				yield return 0;
            }
		}

		//should we show the review?
		bool showReview = false;
		UIParent.SetActive(true);
		StartCoroutine(OpenTreasureBox());

		float clearTime = 0;
		// The per-section times are added into the clear time and then set to zero, so the next
		// play starts from 0.
		foreach (float t in SingletonMonoBehaviour<GameManager>.Instance.timeScores)
			clearTime += t;
		for (int i = 0; i < SingletonMonoBehaviour<GameManager>.Instance.timeScores.Length; i++)
			SingletonMonoBehaviour<GameManager>.Instance.timeScores[i] = 0f;
		// Later prefixed with "00:" so it can be compared with the server's time strings.
		string clearTime_date = GameManager.ExchangeTimeScore(clearTime, true);

		btnMovie.gameObject.SetActive(Movie.RecOn() && Movie.IsStageRecOn() && Movie.IsRecOn() == isMoviewState);

		lblWorldName.text = WorldManager.GetWorldName();
		var vName = (Vector2)lblWorldName.transform.localPosition;
		// Aligns the label's left edge at -360: a width of 200 gives x = -260.
		vName.x = -360 + lblWorldName.width / 2; //label position init is -360
		lblWorldName.transform.localPosition = vName;
		var vLike = (Vector2)btnLike.transform.localPosition;
		// Places the like button 10 units past the name's right edge: with a name at -260, width
		// 200 and a sprite width of 60, x = -260 + 100 + 30 + 10 = -120.
		vLike.x = vName.x + (lblWorldName.width / 2) + (btnLike.GetComponent<UISprite>().width / 2) + 10;
		btnLike.transform.localPosition = vLike;

		List<DropPartsData> dropsList = GameManager.WorldDropParts();
		List<MyParts> newMyParts = new List<MyParts>();

		string drop_item = "";

		StageLabel.text = WorldManager.GetWorldName();

		if (GameMaster.GetGameMode() == GameMode.PlayUser || GameMaster.GetGameMode() == GameMode.PlayStory || GameMaster.GetGameMode() == GameMode.PlayEvent)
		{
			int stageCoins = Mathf.Max(MIN_STAGE_COINS, GameManager.TotalGetCoin());
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
			data.Add("game_id", "" + WorldManager.GetWorldData().id);
			data.Add("stage_no", "" + (WorldManager.GetStageIndex() + 1));
			data.Add("playlog_id", "" + SingletonMonoBehaviour<GameMaster>.Instance.PlayLogId);
			data.Add("drop_item", "" + drop_item); //未使用
			data.Add("value", "" + 0);//未使用[全滅判定時のみ0ロスト　その他は0]
			data.Add("getcoins", "" + 0);
			data.Add("getzenis", "" + 0);
			bool first_clear = false;
			if (GameMaster.GetGameMode() == GameMode.PlayUser)
			{
				IDictionary gameDetail = null;
				// Only the last entry of GameDetail is kept.
				foreach (IDictionary detail in SingletonMonoBehaviour<GameMaster>.Instance.GameDetail)
				{
					gameDetail = detail;
				}
				if (gameDetail != null)
				{
					int clearCount = int.Parse(gameDetail["clear_count"] as string);
					// A clear_count of 0 sends first_clear "1", and any higher count sends "0".
					first_clear = clearCount > 0 ? false : true;
					data.Add("first_clear", first_clear == false ? "0" : "1");
				}
			}
			data.Add("cleartime", "00:" + clearTime_date);//未使用
			if (GameMaster.GetGameMode() == GameMode.PlayEvent)
			{
				data.Add("event_id", GameMaster.SelectedEventData["id"]);
			}

			//撃破情報を送る
			if (GameManager.GetKillerEnemyDatas().Count > 0)
			{
				string str = "";

				foreach (string key in GameManager.GetKillerEnemyDatas().Keys)
				{
					// Joins the entries as key=value&, and the next line removes the trailing '&':
					// {a:1, b:2} becomes "a=1&b=2".
					str = str + key + "=" + GameManager.GetKillerEnemyDatas()[key] + "&";
				}
				str = str.Remove(str.Length - 1, 1);
				data.Add("killer_enemy", str);
			}
			ApiManager.Request(this, "/games/clear", data, response =>
			{
				IDictionary dict=(IDictionary)Json.Deserialize(response.text);
				if (dict.Contains("first_clear_coin"))
				{
					firstClearBonus = dict["first_clear_coin"] as string;
				}
				// Every response carries a new token, and later requests must use it.
				SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)dict["access_token"];
				kanbanKaburin.gameObject.SetActive(true);
				// Shows the banner with stageCoins as the base. If it emits a boosted total, the
				// coin label counts from stageCoins up to that total; if it completes without a
				// value, there is no second count.
				kanbanKaburin.ShowAsync(stageCoins).ContinueWith(resultCoins => lblCoinCount.PlayTweenAsync("x{0}", 1.0f, stageCoins, resultCoins)).Subscribe();

				// Starts at stageCoins, which is at least 100, and gains each bonus below.
				int totalCoin = stageCoins;

				string superplayerID = null;

				foreach (IDictionary detail in SingletonMonoBehaviour<GameMaster>.Instance.GameDetail)
				{
					lblCreaterName.text = (string)detail["username"];
					user_besttime_date = (string)detail["user_besttime"];
					follow = (string)detail["follow"];
					bad = (string)detail["bad"];
					favorite = (string)detail["favorite"];
					if (favorite == "1") favorite_status = true;
					int likeCnt = int.Parse((string)detail["like_count"]);

					lblFollow.text = likeCnt.ToString("#,0");

					if (detail.Contains("superplayer_id"))
					{
						superplayerID = (string)detail["superplayer_id"];
					}

					// A stage with no global best time gets the first-play bonus and also meets
					// the next condition, so it gets the best-time bonus too: 100 + 100 more.
					if (detail["besttime"] == null)
					{
						showReview = true;
						firstPlay.SetActive(true);
						globalFirstPlayLabel.text = "x" + GLOBAL_FIRST_PLAY_COINS;
						totalCoin += GLOBAL_FIRST_PLAY_COINS;
						SoundManager.PlaySE("WorldClear004");
					}
					// A positive result from comparing the stored best with this clear counts as a
					// new best time.
					if (detail["besttime"] == null || Utilities.Nintsuku.Common.TimeSpan((string)detail["besttime"], "00:" + clearTime_date) > 0)
					{
						bestTime.SetActive(true);
						showReview = true;
						bestTimeLabel.text = "x" + BEST_TIME_COINS;
						totalCoin += BEST_TIME_COINS;
						SoundManager.PlaySE("WorldClear003");
						SoundManager.PlaySE("WorldClear005");
					}
					if (detail["besttime"] != null)
					{
						// Substring(3) removes the "00:" prefix before display.
						lblBestTime.text = ((string)detail["besttime"]).Substring(3);
					}
				}

				//use local time best time if no global best time or local is better then global
				if (user_besttime_date.Length > 0)
				{
					// A negative result replaces the personal best with this clear's time, and
					// otherwise only the prefix is removed.
					if (Common.TimeSpan("00:" + clearTime_date, user_besttime_date) < 0)
					{
						user_besttime_date = clearTime_date;
					}
					else
					{
						user_besttime_date = user_besttime_date.Substring(3);
					}
				}
				else
				{
					// An empty personal best means the player's first clear, which adds the local
					// first-play bonus.
					isFirstClear = true;
					firstClear.SetActive(true);
					localFirstPlayLabel.text = "x" + LOCAL_FIRST_PLAY_COINS;
					user_besttime_date = clearTime_date;
					totalCoin += LOCAL_FIRST_PLAY_COINS;
					SoundManager.PlaySE("WorldClear006");
				}
				lblClearTime.text = clearTime_date;

				userFollowFrame.SetActive(GameMaster.GetGameMode() == GameMode.PlayUser);
				if (GameMaster.GetGameMode() == GameMode.PlayUser)
				{
					SetFavoriteIcon(favorite_status);

					//i can't follow myself => hide the button
					if (long.Parse(WorldManager.GetWorldData().user_id) == SingletonMonoBehaviour<GameMaster>.Instance.id)
					{
						btnFollow.gameObject.SetActive(false);
					}
					else
					{
						isFollow = follow == "1" ? true : false;

						WorldManager.SetFollowButtonWhite(isFollow, btnFollow);
					}

					if (userFollowFrame.activeSelf)
					{
						// An id of "0" hides the default sprite but loads no texture, and having
						// no id restores the sprite.
						if (!string.IsNullOrEmpty(superplayerID))
						{
							imgIcon.GetComponent<UISprite>().enabled = false;
							if (superplayerID != "0")
							{
								texIcon.LoadingTexture("/superplayer_icon/" + superplayerID + ".png");
							}
						}
						else
						{
							imgIcon.GetComponent<UISprite>().enabled = true;
							texIcon.mainTexture = null;
						}
					}
				}

				// Having no stamina left also qualifies for the review prompt.
				if (SingletonMonoBehaviour<GameMaster>.Instance.Stamina == 0) showReview = true;
				Dictionary<string, string> ach = new Dictionary<string, string>();
				ach.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
				ach.Add("num", "" + 1);
				ach.Add("achievement_type", "" + 1);//ステージクリア時のみ1

				ApiManager.Request(this, "/achievements/progress", ach, achieveResponse =>
				{
					// Coins are only added once the achievement request answers, and since
					// totalCoin starts at no less than 100 this branch always runs.
					if (totalCoin > 0)
					{
						IDictionary achieveMent = (IDictionary)Json.Deserialize(achieveResponse.text);
						SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)achieveMent["access_token"];
						SingletonMonoBehaviour<GameMaster>.Instance.AddFreeCoinsAsync(totalCoin).Subscribe();
						SoundManager.PlaySE("WorldClear007");

					}
					// A separate sound plays when all three bonus badges are showing.
					if (firstPlay.activeInHierarchy && firstClear.activeInHierarchy && bestTime.activeInHierarchy)
						SoundManager.PlaySE("WorldClear008");
					// The prompt shows at most once, because ShowReview stores the "ShowReview"
					// flag.
					if (showReview && PlayerPrefs.GetInt("ShowReview", 0) == 0)
					{
						StartCoroutine(ShowReview());
					}
				});
			});
		}

		//buttons init state
		if (isFollow) WorldManager.SetFollowButtonWhite(isFollow, btnFollow);
	}

	IEnumerator ShowReview()
	{
		// Waits until no loading animation is on screen before opening the dialog.
		while (DialogManager.isShowLoadingAnime)
		{
			yield return 0;
		}
		string message = Localization.Get("please_review");
		var _dialog = DefaultDialog.Review(DialogStyle.Buttons, message, "");
		_dialog.AddButton(DDButtonColor.White, DDBIcon.Non, Localization.Get("generic_button_2"), null);
		_dialog.AddButton(DDButtonColor.White, DDBIcon.Non, Localization.Get("dialog_mailto"), () =>
		{
			string subject = Localization.Get("enquate_subject");
			string body = Localization.Get("enquate");
			Application.OpenURL("mailto:info@studio.example?subject=" + subject + "&body=" + body);
		});
		// Stored before Show, so the prompt is never offered again even if the dialog is
		// dismissed.
		PlayerPrefs.SetInt("ShowReview", 1);
		_dialog.Show();
	}

	IEnumerator OpenTreasureBox()
	{
		isOpenFinish = false;

		// One frame passes before isOpenFinish turns true.
		yield return 0;

		isOpenFinish = true;

		// カウントアップ開始
		StartCoroutine(CoinCountUP());
		// The count-up runs in parallel, so this one-second wait overlaps it.
		yield return new WaitForSeconds(1.0f);

		Debug.Log("Everyplay recording = " + Everyplay.IsRecording());
		if (Everyplay.IsRecording())
		{
			Everyplay.SetMetadata(new Dictionary<string, object> { { "Level", WorldManager.GetWorldName() } });
			Everyplay.StopRecording();
			Everyplay.ShowSharingModal();
		}
	}

	IEnumerator CoinCountUP()
	{
		// Turns off UICenterOnChild on each drop-item child.
		foreach (Transform t in gridDropItems.GetChildList())
		{
			UICenterOnChild coc = t.GetComponent<UICenterOnChild>();
			if (coc != null)
			{
				coc.enabled = false;
			}
		}

		// Same floor as in Init, so both counts start from the same base.
		int stageCoins = Mathf.Max(MIN_STAGE_COINS, GameManager.TotalGetCoin());
		SoundManager.PlayLoopSE("se_syukei");
		// Counts the label from 0 up to stageCoins over one second while the loop sound plays.
		yield return lblCoinCount.PlayTweenAsync("x{0}", 1f, 0, stageCoins).ToYieldInstruction();
		SoundManager.StopLoopSE();

		SoundManager.PlaySE("se_kakutei");
		GameMaster.GameClear();
		switch (GameMaster.GetGameMode())
		{
			case GameMode.PlayUser:
				// The first-clear bonus is only added if the clear response set it before this
				// point; later arrivals are not added here.
				if (!string.IsNullOrEmpty(firstClearBonus))
				{
					var firstBonus = int.Parse(firstClearBonus);
					if (firstBonus > 0)
					{
						yield return new WaitForSeconds(1f);
						GameMaster.Coin += firstBonus;
						GameMaster.Header.ResetStatus();
					}
				}
				break;
		}

		// The return button can only be pressed after the count-up has finished.
		btnReturn.GetComponent<Collider>().enabled = true;
		Destroy(this.btnClearOpen);
	}

	void ShowDetailOpen(Parts parts)
	{
		// Only one detail panel is created, and while one exists further calls do nothing.
		if (detailPanel == null)
		{
			detailPanel = Instantiate(DetailPanelPref) as NewPartsDetailPanel;
			detailPanel.ShowDetailOpen(parts);
			detailPanel.gameObject.SetParent(mainUIRoot);
			detailPanel.gameObject.ResetScale();
			detailPanel.gameObject.ResetLocalPosition();
		}
	}

	public void OnClickOpening()
	{
		if (isOpenFinish)
		{
			doSkip = true;
		}
	}

	public void OnClickReturn(UIButton button)
	{
		SoundManager.PlaySE("ButtonPositive");
		Close();
	}

	public void OnClickLike()
	{
		SoundManager.PlaySE("WorldClear010");
		Evaluate();
	}

	public void OnClickBad()
	{
		// "0" means this stage has not been reported yet, so a confirmation opens; otherwise an
		// error shows and the button stops taking taps.
		if (bad == "0")
		{
			SoundManager.PlaySE("ButtonPositive");
			DefaultDialog dialog;
			var message = Localization.Get("game_clear_result_screen_notice_screen_1");
			dialog = DefaultDialog.Instantiate(DialogStyle.Buttons,
											   message,
											   Localization.Get("game_clear_result_screen_notice_screen_2"));
			dialog.AddCancelButton(null);
			dialog.AddOKButton(() =>
			{
				Evaluate(false);
			});
			dialog.Show();
		}
		else
		{
			Common.ShowErrorDialog("dialog_text_6");
			// Turning off the collider stops further taps while the button component ends up
			// enabled again.
			btnBad.enabled = false;
			btnBad.GetComponent<Collider>().enabled = false;
			btnBad.enabled = true;
		}
	}

	void Close()
	{
		// User stages go to Select with the game-clear interstitial ad, and every other mode goes
		// to Main.
		if (GameMaster.GetGameMode() == GameMode.PlayUser)
		{
			string _LoadLevel = "Select";
			InterstitialAdConfig config = AdConfig.Interstitial.GameClear();

			myLoadLevel(_LoadLevel, 0.3f, null, config);
		}
		else
		{
			myLoadLevel("Main", 0.3f);
		}
	}

	/// <summary>
	/// isLike picks the like or the report endpoint, and the reply handling differs for each.
	/// </summary>
	void Evaluate(bool isLike = true)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
		data.Add("game_id", "" + WorldManager.GetWorldData().id);
		ApiManager.Request(this, isLike ? "/games/like" : "/games/bad", data, response =>
		{
			IDictionary dict = (IDictionary)Json.Deserialize(response.text);
			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)dict["access_token"];

			if (isLike)
			{
				// Toggles the like state. Turning it on raises the counter by one and sends
				// achievement type 2, and turning it off lowers the counter by one.
				favorite_status = !favorite_status;
				Debug.Log("favorite_status=>" + favorite_status);
				SetFavoriteIcon(favorite_status);
				GameMaster.WorldListFavorite = null;

				if (favorite_status)
				{
					// Parsed with AllowThousands because the first text uses "#,0": "1,234"
					// becomes 1235, written back with no separator.
					lblFollow.text = (int.Parse(lblFollow.text, System.Globalization.NumberStyles.AllowThousands) + 1).ToString();
					Dictionary<string, string> ach = new Dictionary<string, string>();
					ach.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
					ach.Add("num", "" + 1);
					ach.Add("achievement_type", "" + 2); //ステージへナイス時のみ2

					ApiManager.Request(this, "/achievements/progress", ach, achieveResponse =>
					{
						IDictionary archievement = (IDictionary)Json.Deserialize(achieveResponse.text);
						SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)archievement["access_token"];
					});
				}
				else
				{
					lblFollow.text = (int.Parse(lblFollow.text, System.Globalization.NumberStyles.AllowThousands) - 1).ToString();
				}
			}
			else
			{
				DefaultDialog.ShowNotification(
					Localization.Get("Report_Comp_Title"),
					"",
					1.5f,
					() =>
					{
						btnBad.enabled = false;
						btnBad.GetComponent<Collider>().enabled = false;
						btnBad.enabled = true;
					});
			}
		});
	}

	public void OnClickShare()
	{
		SoundManager.PlaySE("ButtonPositive");
		Utilities.Nintsuku.Common.ShareGame();
	}

	void SetFavoriteIcon(bool IsFavorite = false)
	{
		// Not favorite resets the sprite and label, and favorite disables the button and sets the
		// OFF sprite.
		if (!IsFavorite)
		{
			btnLike.GetComponent<UISprite>().spriteName = "Btn_nice";
			btnLike.normalSprite = "Btn_nice";
			btnLike.GetComponentInChildren<UILabel>().text = Localization.Get("game_clear_result_screen_9");
		}
		else
		{
			btnLike.enabled = false;
			btnLike.normalSprite = "Btn_nice_OFF";
		}
	}

	public void OnClickFollow(UIButton button)
	{
		// Returns early when already following, so the call below always asks to follow and its
		// callback sets isFollow to true.
		if (isFollow) return;

		string userId = "" + WorldManager.GetWorldData().user_id;
		string userName = lblCreaterName.text;
		WorldManager.UserFollow(this, (isFollow == false), button, userId, () =>
		{
			isFollow = !isFollow;
		}, userName);
	}

	public void OnClickMovie()
	{
		SoundManager.PlaySE("ButtonPositive");

		if (Movie.RecOn())
		{
			Movie.ShareMovie("level_name", WorldManager.GetWorldName() + ":" + WorldManager.GetStageName());
		}
		else
		{
			Movie.ShowSettingsOffDialog();
		}
	}

	public void OnClickRetry()
	{
		MyLoadLevel("Level");
	}

	/// <summary>
	/// Stores the current scene as the previous scene and stops any loop sound first, and a time of
	/// 0 loads at once without a fade.
	/// </summary>
	private static void MyLoadLevel(string level, float time = 0.4f, Utilities.Nintsuku.VoidDelegate completion = null)
	{
		SingletonMonoBehaviour<GameMaster>.Instance.fromSceneName = Application.loadedLevelName;

		SoundManager.StopLoopSE();
		if (time == 0)
		{
			Application.LoadLevel(level);
		}
		else
		{
			FadeManager.LoadLevel(level, time, () => completion?.Invoke());
		}
	}
}
