/*
 * Runs the title screen and the home screen built on it. Start shows the title and then either
 * enters the home screen directly, waits for OnClickStart, or sends a provisional player's first
 * launch to the Tutorial scene. GameStart raises the camera depths and schedules the start panel's
 * removal. For a non-provisional player it also turns on the header, and for a logged-in one it
 * loads gifts and then achievements. The menu handlers check startPanel and do nothing until it
 * has been destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using Jallerio.Remake.StageSelect;
using Jallerio.Remake.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class MyPageLogic : BaseLogic
{
	/// <summary>
	/// Starts at -1 and is passed to the header as the present count when the home screen starts.
	/// </summary>
	private int presentBoxCount = -1;
	public List<UISprite> closeIcons = new List<UISprite>();

	[Header("スタート画面")]
	public GameObject startPanel;
	public GameObject menuLabelsPanel;

	public UILabel lblID;
	public UILabel lblVer;
	public GameObject logoArea;
	public UISprite logo;
	public TweenAlpha lblTween;
	public UILabel lblBlack;
	public UIButton btnTakeover;
	public TakeoverPanel panelTakeover;
	public KanbanKaburin kanbanKaburin;
    public UILabel lblMyPage;
    public Camera pickUpUICamera;

    [Header("ホーム画面")]
    
    public Camera animationCamera;

    [Header("ホーム画面/メニュー")]
    public GameObject btnBannerL;
    public GameObject btnBannerS;
    public BannerPopUpPanel BannerPopUpPanelPref;
    public IList listPresents;

    [Header("ポップアップ")]
    public GameObject UIRoot;
    [Header("ポップアップ/ガチャ")]
    public GameObject GachaPanelPref;
    [Header("ポップアップ/デイリーボーナス")]
    public DailyBonusPanel DailyBonusPanelPref;
    [Header("ポップアップ/イベント")]
    public EventDetailPanel EventDetailPanelPref;

    private IList _bannersData;
    public UILabel achieveCount;

    public void OnClickDictionary()
    {
        HomeKaburinManager.Instance.ChangeKaburinsAnimation("Dictionary");
    }

    public void OnClickTakeover()
	{
		SoundManager.PlaySE("ButtonPositive");

		panelTakeover.ShowPanel();
	}

	public void OnClickStart()
	{
        // Any live stage-edit extra item manager is destroyed before the title is left.
        if (StageEditExtraItemManager.current != null)
        {
            Destroy(StageEditExtraItemManager.current.gameObject);
        }

		// Taps count only while the logo area is showing. A provisional player gets GameStart
		// right after loading is requested, not from its callback. Any other player logs in first,
		// and GameStart runs only once master data and sounds have loaded.
		if(logoArea.activeSelf)
		{
			SoundManager.PlaySE("ButtonPositive");
			btnTakeover.gameObject.SetActive(false);
			lblID.gameObject.SetActive(false);

			if(GameMaster.IsProvisional)
			{
				AssetBundleManager.MasterLoading(()=>{
					SoundManager.Loading(true, ()=>{
					});
				});
				GameStart();
			}
			else
			{
				DoLogin(()=>{
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
					AssetBundleManager.MasterLoading(()=>{
						SoundManager.Loading(true, ()=>{
							SoundManager.PlaySE("TitleCall");
							GameStart();
						});
					});
				});
			}
		}
	}

	public void OnClickHelpButton()
	{
		var ui = Object.Instantiate<HelpDialog>(Resources.Load<HelpDialog>("Dialogs/HelpDialog"));
		// Layer 5 is Unity's built-in UI layer. The help dialog goes under the first UI root on
		// it, and First throws if there is none.
		var root = global::UIRoot.list.First( x => x.gameObject.layer == 5 );

		ui.transform.SetParent(root.transform, false);
	}

	void ShowQuitDialog()
	{
		DefaultDialog dialog;
		// This dialog is opened from the escape session set up in Start, and its OK button calls
		// Application.Quit.
		dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("dialog_end_1"), Localization.Get("dialog_end_2"));
		dialog.AddCancelButton(()=>{});
		dialog.AddOKButton(()=>{Application.Quit();},true);
		dialog.Show();
	}

	protected override void Start()
	{
		Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier1;
		base.Start();

		// AddTo ties the escape session to this GameObject, so the quit dialog stops being offered
		// once the object is destroyed.
		EscapeManager.Default.BeginSession ()
			.AddTo (gameObject)
			.SubscribeWithState (this, (_, self) => self.ShowQuitDialog ());

		GameMaster.Instance.isOfflineMode = false;
		GameMaster.Header.Notice.SetNoticeBadge(0);

		SoundManager.Loading(false, ()=>{SoundManager.PlayBGM("Home");});

		GameMaster.SetGameMode(GameMode.Main);
		GameMaster.SetHeader(false);
		GameMaster.Instance.StageCreateMode = false;

		if(LanguageConfig.CurrentLanguage != "Japanese")
		{
			logo.spriteName = "title_logo_jp 1";
		}

		logoArea.SetActive(true);
        btnBannerL.SetActive(false);
        btnBannerS.SetActive(false);

		kanbanKaburin.enabled = false;

		GetItemMaster(null);

		// Both cameras sit at depth 1 while the title shows. GameStart raises them to 3 and 4 so
		// the pick-up camera renders after the animation camera.
		animationCamera.depth = 1;
        pickUpUICamera.depth = 1;

		if(GameMaster.Instance.id != 0)
		{
            // The D format writes plain digits, so an id of 12345 shows as "ID : 12345".
            lblID.text = "ID : " + GameMaster.Instance.id.ToString("D");
		}
		else
		{
			lblID.text = string.Empty;
		}
        lblVer.text = "ver." + GameMaster.Instance.ShowBundleVersion;
        // This assignment replaces the previous one, so the label shows the localized text with
        // {0} replaced by Application.version.
        lblVer.text = Localization.Get("title_top_screen_6").Replace("{0}", Application.version);

		if(GameMaster.IsDebugConnectMode != 0)
		{
			// Mode -1 and mode -2 each add an environment tag to the version text, and any other
			// value adds nothing.
			switch(GameMaster.IsDebugConnectMode)
			{
				case 1:
				break;
				case -1:
				lblVer.text += " STG環境";
				break;
				case -2:
				lblVer.text += " 開発環境";
				break;
			}
		}

		// A provisional player waits for master loading. If FirstStart is 0 they go to the
		// Tutorial scene, if it is 1 they go straight home, and any other value leaves the title
		// showing. A logged-in player goes home at once. Anyone else stays on the title with the
		// Home BGM until OnClickStart.
		if(GameMaster.IsProvisional)
		{
            kanbanKaburin.enabled = false;
			AssetBundleManager.MasterLoading(()=>{
				btnTakeover.gameObject.SetActive(false);
				lblVer.gameObject.SetActive(false);
				lblID.gameObject.SetActive(false);
				if(PlayerPrefs.GetInt("FirstStart", 0) == 0)
				{
					Application.LoadLevel("Tutorial");
				}
				else if(PlayerPrefs.GetInt("FirstStart", 0) == 1)
				{
					SoundManager.PlayBGM("Home");
					GameStart();
				}
			});
		}
		else if(GameMaster.IsLogin && !GameMaster.Instance.isOfflineMode)
		{
            lblVer.gameObject.SetActive(false);
			lblID.gameObject.SetActive(false);
            kanbanKaburin.enabled = true;
            GameStart();
        }
		else
		{
			SoundManager.PlayBGM("Home");
        }
	}

	protected override void Update()
	{
		base.Update();
		// タイトルテキスト点滅の途中から文字色変更（パラパラで薄くならないように）
		if(startPanel != null && logoArea.activeSelf)
		{
			// The black label appears only once the blink tween passes 0.65 and then copies its
			// factor. A factor of 0.8 gives alpha 0.8, and 0.5 hides the label.
			lblBlack.enabled = lblTween.tweenFactor > 0.65f;
			if(lblBlack.enabled)
			{
				lblBlack.alpha = lblTween.tweenFactor;
			}
		}
	}

	static void DestroyStartPanel(GameObject startPanel)
	{
		// The panel is removed one second later, not at once. Until then startPanel is still
		// non-null, so the menu handlers keep ignoring taps.
		Destroy(startPanel, 1f);
	}

	void LoadingBanner()
	{
		ApiManager.Request(this, "/banners/all", null, response =>
		{
			var result = Json.Deserialize(response.text) as IDictionary;

            // The slide banner list is cleared and rebuilt from this response, with each banner's
            // event_id used as its image name. With no banners the list stays empty, but the
            // slider is still turned on.
            _bannersData = result["banners"] as IList;

			GameMaster.Instance.slideBanner.List.Clear();

			if (_bannersData != null && _bannersData.Count > 0)
			{
				foreach (IDictionary data in _bannersData)
				{
					var banner = new SlideBanner.Banner();
					banner.ImageName = data["event_id"] as string;
					GameMaster.Instance.slideBanner.List.Add(banner);
				}
			}
			GameMaster.Instance.slideBanner.gameObject.SetActive(true);
		});
	}

	public void OnClickReview()
	{
		StartCoroutine (ShowReview());
	}

	IEnumerator ShowReview()
	{
		// Waits one frame at a time while the loading animation shows, so the review dialog
		// doesn't appear over it.
		while (DialogManager.isShowLoadingAnime)
		{
			yield return 0;
		}

		var dialog = DefaultDialog.Review (DialogStyle.Buttons, Localization.Get ("please_review"), string.Empty);
		dialog.AddButton (DDButtonColor.White, DDBIcon.Non, Localization.Get ("generic_button_2"));
		dialog.AddButton (DDButtonColor.White, DDBIcon.Non, Localization.Get ("dialog_mailto"), ()=>{
			string subject = Localization.Get("enquate_subject");
			string body = Localization.Get("enquate");

			Application.OpenURL("mailto:support@studio.example?subject=" + subject + "&body=" + body);
		});

		// The flag is saved when the dialog is built, before the player picks either button.
		PlayerPrefs.SetInt ("ShowReview", 1);

		dialog.Show ();

		yield break;
	}

	private void GameStart()
	{
		SearchManagement.fromTitle = false;

		GameMaster.Instance.isOfflineMode = false;

		animationCamera.depth = 3;
        pickUpUICamera.depth = 4;

        kanbanKaburin.enabled = true;
		if(startPanel != null)
		{
			logoArea.SetActive(false);
			DestroyStartPanel(startPanel);
		}

		// Provisional players get the Tutorial_Home prefab, and the header, gift, achievement and
		// banner steps are skipped.
		if(GameMaster.IsProvisional)
		{
            GameObject.Instantiate(Resources.Load<GameObject>("Sellaza/Tutorial/Tutorial_Home"));
		}
		else
		{
			GameMaster.SetHeader(true);
			GameMaster.Header.SetPresentCount(presentBoxCount);

			if(GameMaster.IsLogin)
			{
				// Achievements are requested only after the gift fetch emits, and the
				// daily-evaluate notice waits for the achievement response. TakeUntilDestroy drops
				// the chain if this object is destroyed first.
				GameMaster.Header.FetchAllGiftsAsync().TakeUntilDestroy(this.gameObject).Subscribe(_ =>
				{
					GetAchievement(() => {
						if (GameMaster.Header.isGetDailyEvaluate)
						{
							DefaultDialog.ShowDialog(Localization.Get("GetDailyEvaluate"));
						}
					});
				});

				if (!Utilities.Nintsuku.Movie.IsSupported()) {
					// KeyMovieRecoding is stored as 1 on devices where Movie.IsSupported returns
					// false.
					PlayerPrefs.SetInt ("KeyMovieRecoding", 1);
				}
			}
            CheckSearchString();
			LoadingBanner();
		}
	}

    public void GetAchievement(System.Action complete = null)
    {
		var parameters = new Dictionary<string, string>()
		{
			{ "access_token", "" + GameMaster.Instance.access_token }
		};

		ApiManager.Request (this, "/achievements/get", parameters, response => {
			var result = (IDictionary)Json.Deserialize(response.text);

			GameMaster.Instance.access_token = (string)result["access_token"];
			// Cast throws if any achievement entry is not a Dictionary<string, object>.
			GameMaster.achievementData = ((IList)result["achievements"]).Cast<Dictionary<string, object>>().ToList();

			// Counts entries whose status reads "1". For example, statuses 1, 0, 1 give 2, showing
			// the badge with "2", while a count of 0 hides it.
			var achievementCount = GameMaster.achievementData.FindAll(dictionary => dictionary["status"].ToString() == "1").Count;
			this.achieveCount.gameObject.SetActive(achievementCount > 0);
			this.achieveCount.text = achievementCount.ToString();

			if (complete != null) {
				complete();
			}
		});
    }

    public void OnClickOfflineMode()
	{
        // Offline mode limits the next search to official content and loads the official stage
        // list before the Select animation starts.
        SearchManagement.SetNextPermission(SearchManagement.Permission.OfficialContentOnly);

		GameMaster.Instance.OfficialStageData = StageSearchApi.OfficialStages();
		GameMaster.Instance.isOfflineMode = true;
		SearchManagement.fromTitle = true;

        HomeKaburinManager.Instance.ChangeKaburinsAnimation("Select");
	}

    #region メニューボタン

    void ShowDailyBonusPanel()
    {
        // The bonus panel is added under UIRoot only when DailyBonusPanel.ShowDay returns true,
        // with its scale and local position reset.
        if(DailyBonusPanel.ShowDay())
        {
            var ui = Instantiate(DailyBonusPanelPref);
            var root = UIRoot;
            root.AddChild(ui.gameObject);
            ui.gameObject.ResetScale();
            ui.gameObject.ResetLocalPosition();
            ui.Show();
        }
    }

    /// <summary>
    /// Unity calls this when the app is paused or resumed, and the flag is passed on to PauseGame.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        PauseGame(pause);
    }

    #endregion

    #region メニュー

    public void OnClickPlayTitle()
	{
		// Acts only after the start panel is gone. It sets full search permission, in contrast to
		// the official-only permission of offline mode.
		if(startPanel == null)
		{
		    SearchManagement.SetNextPermission(SearchManagement.Permission.Full);

            HomeKaburinManager.Instance.ChangeKaburinsAnimation("Select");
		}
	}

    public void OnClickEditTitle()
	{
		if(startPanel == null)
		{
			HomeKaburinManager.Instance.ChangeKaburinsAnimation("Main");
		}
	}

    public void OnClickShop()
    {
        if (startPanel == null)
        {
            HomeKaburinManager.Instance.ChangeKaburinsAnimation("Shop");
        }
    }

    public void OnClickGatya()
	{
		if (startPanel == null)
        {
            SoundManager.PlaySE ("ButtonPositive");
            // After GetCoin's callback and a 0.4 fade, the home characters are switched off and
            // the gacha panel is added on the Gacha layer. They are switched back on the first
            // time that panel is disabled, and Take(1) ends the subscription after that.
            HomeKaburinManager.Instance.GetCoin (() =>
            {
                FadeManager.TransFade (0.4f, () =>
                {
                    kanbanKaburin.enabled = false;
                    HomeKaburinManager.Instance.enabled = false;

                    var ui = NGUITools.AddChild (UIRoot, GachaPanelPref, LayerMask.NameToLayer ("Gacha"));
                    ui.OnDisableAsObservable ().Take (1).TakeUntilDestroy (this.gameObject).Subscribe (_ =>
                    {
                        kanbanKaburin.enabled = true;
                        HomeKaburinManager.Instance.enabled = true;
                    });
                });
            });
        }
    }

	//イベント
	public void OnClickEvent()
    {
	}

    #endregion

    #region ボトムメニュー

    void ShowPopUpBanner(string imagePath)
    {
        SoundManager.PlaySE("ButtonPositive");

        // The banner panel is added under UIRoot with its scale and local position reset, then
        // shown with the given image path.
        var ui = Instantiate(BannerPopUpPanelPref);
        var root = UIRoot;
        root.AddChild(ui.gameObject);
        ui.gameObject.ResetScale();
        ui.gameObject.ResetLocalPosition();
        ui.Show(imagePath);
    }

    //マイページ
    public void OnClickMyPage()
	{
		// Like the other menu buttons, this one does nothing while the start panel still exists.
		if(startPanel == null)
		{
			SoundManager.PlaySE ("ButtonPositive");
			GameMaster.Header.OnClickNewMyPage();
		}
	}

    #endregion
}
