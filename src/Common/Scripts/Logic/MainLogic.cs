/*
 * Drives the edit-preparation screen: one tab lists the player's own stages, the other lists their
 * published worlds, and a set of dialogs creates, inspects, copies, deletes, edits and play-tests
 * a stage or assembles stages into a world and uploads it. ChangeTab records the tab in
 * GameMaster.SelectedMainTab, shows the matching entry of contents and rebuilds that list. The
 * stage list is rebuilt from WorldManager's local data in a coroutine, and the world list from two
 * chained server requests (/games/public_game for ids, then /games/search for details). Most state
 * is held in shared holders (WorldManager's selected stage and world; GameMaster's area number,
 * access token and mode flags), so each dialog relies on an earlier selection: OnSelectedStageData
 * comes before the stage detail actions, and OnClickWorldSet comes before the world slot actions.
 * Every server response handler here writes the returned access_token back to GameMaster.Instance
 * before making any further request.
 */
using LitJson;
using Jallerio.Remake.EditPreTop;
using Jallerio.Remake.Shop;
using Jallerio.Remake.Shop.Item;
using UniRx;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utilities.Nintsuku;

public class MainLogic : BaseLogic
{
	[SerializeField] private StageEditPanel _stageEditPanel;

    [Header("タブメニュー-----------------------")]
    public List<GameObject> contents = new List<GameObject>();

    /// <summary>
    /// Holds the "games" list from the most recent /games/search response and is overwritten by
    /// each one.
    /// </summary>
    private IList listPublic;
	/// <summary>
	/// A value of -1 means no count has arrived yet. CountPublishedWorld sets it inside its
	/// response callback, and waitCountWorld polls it until it changes.
	/// </summary>
	private int publishedWorld = -1;


	public UIScrollView mainScrollView;
	public UILabel createdStage;
	[Header("ステージ一覧")]
	public GameObject StageItem;
	public GameObject StageAddItem;
	

	[Header("公開ワールド")]
	public GameObject PublicWorldItem;
	public WorldDetailPanel detailPanel;
	public GameObject WorldAddItem;


	[Header("ダイアログ-------------------------")]

	[Header("新規ステージ作成")]
	public GameObject AreaSelectDialog;

	[Header("新規ステージ作成：確認")]
	public GameObject AreaSelectConfirmDialog;
	public UITexture imgStageConfirmArea;
	public UILabel lblAreaName;
	public UILabel lblAreaDescription;
	public UILabel lblAreaSizeVerticalValue	;
	public UILabel lblAreaSizeHorizontalValue;
	public UILabel lblAreaHasCeiling		;
	public UIInput inputStageName;

	[Header("ステージ詳細")]
	public GameObject StageDetailDialog;
	public UIInput inputDetailStageName;
	public ClickStage detailSgtageItem;
	public GameObject clearFlag;

	public List<UILabel> stageDetailInfoLabels;

	/// <summary>
	/// Index of the world slot picked in OnClickSetMyStage. OnClickSetStage writes the chosen stage
	/// into this slot, and OnClickDebug rebuilds the candidate list for it.
	/// </summary>
	private int myStageIndex;
	/// <summary>
	/// Index into WorldManager.GetMyStageDatas, set by OnSelectedStageData. The delete, copy, edit
	/// and play actions of the detail dialog all act on this index.
	/// </summary>
	private int selectedStageIndex;

	[Header("ワールド編成")]
	public GameObject WorldSetDialog;
	public GameObject MyStageParent;
	public UILabel lblWorldCostValue;
	public UIInput inputWorldName;
	public UIButton btnUpload;

	[Header("ワールド編成：ステージセレクト")]
	public UILabel lblClearNothing;
	public GameObject StageSelectDialog;
	public GameObject StageDialogParent;
	public GameObject StageSetItem;
	
	private int UploadCoin;

	/// <summary>
	/// While true, ShowListStage stops adding items at its next check. ShowListStage clears this
	/// flag and isRefreshing when it finishes.
	/// </summary>
	private bool isInterrupt = false;
	private bool isRefreshing = false;

	[Header("ゲーム削除モード")]
	public GameObject deleteBackground;
	public UISprite deleteSprite;
	/// <summary>
	/// Toggled by OnClickDeleteArea. While true, OnClickWorldSet returns at once, and the play
	/// buttons of the world items that were present at the toggle are disabled.
	/// </summary>
	public bool isDeleteMode = false;

	[Header("未分類")]
	public StageScrollView stageScrollView;

	public UIButton stageButton;
	public UIButton worldButton;
	private const string SPRITE_TAB_ACTIVE = "Btn_Stage_Word_on";
	private const string SPRITE_TAB_INACTIVE = "Btn_Stage_Word_off";
	
	/// <summary>
	/// The trash-can toggle is hidden on the stage tab and shown only on the world tab
	/// (OnClickPublishStage).
	/// </summary>
	public void OnClickPrivateStage()
	{
		deleteSprite.gameObject.SetActive(false);
		stageButton.normalSprite = SPRITE_TAB_ACTIVE;
		worldButton.normalSprite = SPRITE_TAB_INACTIVE;
        ChangeTab(MainLogicTab.Stages);
	}

	public void OnClickPublishStage()
	{
		deleteSprite.gameObject.SetActive(true);
		stageButton.normalSprite = SPRITE_TAB_INACTIVE;
		worldButton.normalSprite = SPRITE_TAB_ACTIVE;
        ChangeTab(MainLogicTab.ReleasedWorlds);
	}

	/// <summary>
	/// Flips delete mode and swaps the trash-can sprite between its open and closed names.
	/// FindObjectsOfType returns only the active WorldSelectItem objects in the scene at the moment
	/// of the click, so those are the only play buttons changed.
	/// </summary>
	public void OnClickDeleteArea()
	{
		isDeleteMode = !isDeleteMode;
		deleteBackground.gameObject.SetActive(isDeleteMode);
		deleteSprite.GetComponent<UIButton>().normalSprite = isDeleteMode ? "Btn_DustBox_open" : "Btn_DustBox_close";
		
		var app = FindObjectsOfType<WorldSelectItem>();
		foreach(var appItem in app) appItem.playButton.enabled = !isDeleteMode;
	}
	
	/// <summary>
	/// Every call rebuilds the chosen list, so the delete, copy and close handlers refresh the
	/// stage list by calling this again. A tab value other than the two handled ones throws
	/// ArgumentOutOfRangeException, but only after the content objects have already been toggled.
	/// </summary>
	public void ChangeTab(MainLogicTab logicTab)
	{
		SoundManager.PlaySE("ButtonPositive");
		
		GameMaster.SelectedMainTab = logicTab;
		for(int i = 0 ; i < contents.Count ; i++)
		{
			contents[i].SetActive(i == (int)logicTab);
		}

		switch (GameMaster.SelectedMainTab)
		{
            case MainLogicTab.Stages:
                // Runs as a coroutine so that stage items appear one per frame instead of all in a
                // single frame.
                StartCoroutine(ShowListStage());
                break;
            case MainLogicTab.ReleasedWorlds:
                ShowPublicWorld();
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

	}

	/// <summary>
	/// Order matters. Leftover edit-scene helpers are destroyed first, then the tab is reset to
	/// Stages before ChangeTab builds it. If WorldManager.IsWorldSetClearedStage is set, the
	/// world-set flow opens at once, and waitCountWorld later moves the current stage into the new
	/// world.
	/// </summary>
	protected override void Start ()
	{
		base.Start();

		if(StageEditExtraItemManager.current != null)
		{
			Destroy(StageEditExtraItemManager.current.gameObject);
		}

        // PlayerPrefs.GetInt returns 0 when the key is missing, so the tutorial opens on every
        // visit until something stores 1 under this key.
        if(PlayerPrefs.GetInt("EditTutorial") != 1)
        {
            this.ShowTutorial();
        }

		GameMaster.SelectedMainTab = MainLogicTab.Stages;

		CheckSearchString();
		SoundManager.PlayBGM("Prepare", 0.9f);
		if(!GameMaster.IsProvisional)
		{
			GameMaster.SetHeader();
		}

		ChangeTab(GameMaster.SelectedMainTab);
		if(WorldManager.IsWorldSetClearedStage) OnClickWorldSet();
	}

    public void ShowTutorial()
    {
        var prefab = Resources.Load<GameObject>("Nobo/Tutorial/Tutorial_Edit");
        Instantiate(prefab);
    }


	/// <summary>
	/// Clears the stage container and writes the "count / max" counter. It then adds one StageItem
	/// per saved stage, yielding one frame after each, and fills the remaining slots up to
	/// CreateStageMaxValue with StageAddItem clones in a single frame. Example: 3 stages and a
	/// maximum of 10 give StageItems named "0" to "2" and add items named "3" to "9". If the stage
	/// count already reaches the maximum, the second loop adds nothing.
	/// </summary>
	IEnumerator ShowListStage()
	{
		GameObject stageParent = contents[(int)GameMaster.SelectedMainTab];
		var stageDatas = WorldManager.GetMyStageDatas();
		var stage_count = stageDatas.Count;
		UIGrid gridContainer = contents[(int)GameMaster.SelectedMainTab].GetComponent<UIGrid>();

		stageParent.DestroyChild();
		createdStage.text = Localization.Get("edit_preparation_stage_tab_top_screen_1") + stage_count + " / " + GameMaster.CreateStageMaxValue;
		gridContainer.repositionNow = true;

		int i = 0;

		for(i = 0 ; i < stage_count ; ++i)
		{
			if(isInterrupt)break;

			GameObject clone = Instantiate(StageItem) as GameObject;
			if(clone)
			{
				clone.name = i.ToString("D");
				clone.GetComponent<ClickStage>().index = i;
				clone.GetComponent<ClickStage>().StageData = stageDatas[i];
				clone.GetComponent<ClickStage>().SelectStageDelegate = new IntegerDelegate(OnSelectedStageData);
				// Dragging the scroll view through an item is enabled only when there are more
				// than 8 stages.
				clone.GetComponent<UIDragScrollView>().enabled = stage_count > 8;
				gridContainer.AddChild(clone.transform);
				clone.ResetScale();
				yield return null;
			}
		}

		// The counter i continues from stage_count, so add items keep numbering from where the
		// stage items stopped.
		for(; i < GameMaster.CreateStageMaxValue ; ++i)
		{
			if(isInterrupt)break;

			GameObject clone = Instantiate(StageAddItem, Vector3.zero, Quaternion.identity) as GameObject;
			if(clone)
			{
				// NGUI's EventDelegate finds the handler by its method name, so renaming
				// OnClickAddStage breaks these buttons without a compile error.
				clone.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnClickAddStage"));
				clone.name = string.Empty + i;
				clone.SetParent(stageParent);
				clone.ResetScale();
				clone.ResetLocalPosition();
			}
		}

		gridContainer.repositionNow = true;

		mainScrollView.ResetPosition();

		// After one more frame, both interrupt and refresh flags are cleared so that a later
		// rebuild starts from false.
		yield return null;

		isInterrupt = false;
		isRefreshing = false;
	}

	/// <summary>
	/// Returns true while the saved stage count is below CreateStageMaxValue. Otherwise it shows
	/// the limit warning dialog and returns false, so callers only need to test the result.
	/// </summary>
	private bool CanAdditionalStage()
	{
		if(WorldManager.GetMyStageDatas().Count < GameMaster.CreateStageMaxValue)
		{
			return true;
		}
		else
		{
			var text0 = Localization.Get("edit_preparation_stage_creating_border_max_warning_1");
			var text1 = Localization.Get("edit_preparation_stage_creating_border_max_warning_2");
			var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, text0, text1);
			dialog.AddButton(DDButtonColor.Blue, DDBIcon.Non, Localization.Get("generic_button_4"), null);
			dialog.AddButton(DDButtonColor.Red, DDBIcon.Non, Localization.Get("footer_3"), () => {});
			dialog.Show();

			return false;
		}
	}

	/// <summary>
	/// Sets the shop lineup to stages and marks the visit as coming from edit before loading the
	/// Shop scene.
	/// </summary>
	public void OpenShop()
	{
		ShopLogic.DefaultShopLineupEnum = ShopLogic.ShopLineupEnum.Stage;
		GameMaster.Instance.isFromEdit = true;
		
		myLoadLevel("Shop");
	}
	
	/// <summary>
	/// Makes the same two-step request as ShowPublicWorld but builds items of type Closed. When
	/// public_game returns no ids, the container stays empty and no list builder is called.
	/// </summary>
	void ShowPrivateWorld()
	{
		GameObject privateParent = contents[(int)GameMaster.SelectedMainTab];

		privateParent.DestroyChild();
		privateParent.GetComponent<UIGrid>().repositionNow = true;

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("access_token", string.Empty + GameMaster.Instance.access_token);
		
		ApiManager.Request(this, "/games/public_game", param, (response) =>
		{
			IDictionary jsonDictionary = (IDictionary)Json.Deserialize(response.text);
			GameMaster.Instance.access_token = (string)jsonDictionary["access_token"];
			// The body is wrapped in brackets so it parses as a one-element list, and the loop
			// below visits that single object.
			IList jsonList = (IList)Json.Deserialize("[" + response.text + "]");
			string gameStr = string.Empty;
			
			foreach(IDictionary sdk in jsonList)
			{
				foreach(IDictionary data in (IList)sdk["games"])
				{
					// Joins every game_id with a trailing comma, which the Remove below trims,
					// e.g. "12,15," becomes "12,15".
					gameStr = gameStr + (string)data["game_id"] + ",";
				}
			}
			
			if(gameStr.Length > 0)
			{
				gameStr = gameStr.Remove(gameStr.Length - 1);
				
				param = new Dictionary<string, string>();
				param.Add("access_token", string.Empty + GameMaster.Instance.access_token);
				param.Add("game_ids", string.Empty + gameStr);
				
				ApiManager.Request(this, "/games/search", param, (response1) =>
				{
					IDictionary jsonDictionary1 = (IDictionary)Json.Deserialize(response1.text);
					GameMaster.Instance.access_token = (string)jsonDictionary1["access_token"];
					jsonList = (IList)Json.Deserialize("[" + response1.text + "]");
					foreach(IDictionary sdk in jsonList)
					{
						listPublic = (IList)sdk["games"];
					}
					ShowNewPrivateMyWorlds(listPublic);
				});
			}
		});
	}
	
	/// <summary>
	/// Adds one WorldSelectItem of type Closed for each entry in data, routes its selection to
	/// OnClickPublicWorld and counts the entries for the header label.
	/// </summary>
	private void ShowNewPrivateMyWorlds(IList data)
	{
		GameObject gameParent = contents[(int)GameMaster.SelectedMainTab];
		UIGrid gridContainer = gameParent.GetComponent<UIGrid>();

		int count = 0;
		if(data != null)
		{
			foreach(IDictionary d in data)
			{
				GameObject clone = Instantiate(PublicWorldItem) as GameObject;
				clone.GetComponent<WorldSelectItem>().SetWorldData(d, WorldSelectItem.TypeEnum.Closed);
				clone.GetComponent<WorldSelectItem>().SelectedDelegate = new WorldSelectItem.SelectedDelegateEvent(OnClickPublicWorld);
				if(clone)
				{
					gridContainer.AddChild(clone.transform);
					clone.ResetScale();
					clone.ResetPosition();
				}
				count++;
			}
		}
		
		createdStage.text = Localization.Get("news_top_screen_4") + count + " / " + (GameMaster.StageLevel)+4;
		
		gridContainer.repositionNow = true;
		mainScrollView.ResetPosition();
	}


	/// <summary>
	/// Clears the world container and asks /games/public_game for the player's game ids, then
	/// /games/search for their details. When there are no ids it still calls
	/// ShowNewPublicMyWorlds(null), so the empty add-world slots are drawn.
	/// </summary>
	public void ShowPublicWorld()
	{
		GameObject publicParent = contents[(int)GameMaster.SelectedMainTab];

		publicParent.DestroyChild();
		publicParent.GetComponent<UIGrid>().repositionNow = true;

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("access_token", string.Empty + GameMaster.Instance.access_token);

		ApiManager.Request(this, "/games/public_game", param, (response) =>
		{
			IDictionary jsonDictionary = (IDictionary)Json.Deserialize(response.text);
			GameMaster.Instance.access_token = (string)jsonDictionary["access_token"];
			IList jsonList = (IList)Json.Deserialize("[" + response.text + "]");
			string gameStr = string.Empty;

			foreach(IDictionary sdk in jsonList)
			{
				foreach(IDictionary data in (IList)sdk["games"])
				{
					gameStr = gameStr + (string)data["game_id"] + ",";
				}
			}
			
			if(gameStr.Length > 0)
			{
				// Drops the trailing comma left by the loop, e.g. "12,15," becomes "12,15".
				gameStr = gameStr.Remove(gameStr.Length -1);
				
				param = new Dictionary<string, string>();
				param.Add("access_token", string.Empty + GameMaster.Instance.access_token);
				param.Add("game_ids", string.Empty + gameStr);
				
				ApiManager.Request(this, "/games/search", param, (response1) =>
				{
					IDictionary jsonDictionary1 = (IDictionary)Json.Deserialize(response1.text);
					GameMaster.Instance.access_token = (string)jsonDictionary1["access_token"];
					jsonList = (IList)Json.Deserialize("[" + response1.text + "]");
					foreach(IDictionary sdk in jsonList)
					{
						listPublic = (IList)sdk["games"];
					}
					ShowNewPublicMyWorlds(listPublic);
				});
			}
			else
			{
				// A null list makes the builder show zero worlds and only add-world slots.
				ShowNewPublicMyWorlds(null);
			}
		});
	}

	/// <summary>
	/// Sums the lengths of the "games" lists from /games/public_game and stores the result in
	/// publishedWorld. Unlike ShowNewPublicMyWorlds, it counts entries without filtering on status.
	/// </summary>
	private void CountPublishedWorld()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("access_token", string.Empty + GameMaster.Instance.access_token);

		var count = 0;
		
		ApiManager.Request(this, "/games/public_game", param, (response) =>
		{
			IDictionary jsonDictionary = (IDictionary)Json.Deserialize(response.text);
			GameMaster.Instance.access_token = (string)jsonDictionary["access_token"];
			IList jsonList = (IList)Json.Deserialize("[" + response.text + "]");

			foreach(IDictionary sdk in jsonList)
			{
				count += ((IList)sdk["games"]).Count;
			}
			
			publishedWorld = count;
		});
	}

	/// <summary>
	/// Shows only entries whose status is "1" and counts them against a limit of StageLevel + 2,
	/// then fills the rest of the limit with WorldAddItem slots. Example: StageLevel 3 gives a
	/// limit of 5; with 2 published worlds the label reads "2 / 5" and 3 add slots follow. If count
	/// already reaches the limit, no add slots are made.
	/// </summary>
	private void ShowNewPublicMyWorlds(IList data)
	{
		GameObject publicParent = contents[(int)GameMaster.SelectedMainTab];
		UIGrid gridContainer = publicParent.GetComponent<UIGrid>();

		int count = 0;
		if(data != null)
		{
			foreach(IDictionary d in data)
			{
				// Status is compared as a string. Entries that are not "1" are skipped and do not
				// raise the count.
				if((string)d["status"] != "1")continue;
				GameObject clone = Instantiate(PublicWorldItem) as GameObject;
				clone.GetComponent<WorldSelectItem>().SetWorldData(d, WorldSelectItem.TypeEnum.Published);
				clone.GetComponent<WorldSelectItem>().SelectedDelegate = new WorldSelectItem.SelectedDelegateEvent(OnClickPublicWorld);
				if(clone)
				{
					gridContainer.AddChild(clone.transform);
					clone.ResetScale();
					clone.ResetPosition();
				}
				count++;
			}
		}

		createdStage.text = Localization.Get("news_top_screen_4") + count + " / " + (GameMaster.StageLevel + 2);

		for(int i = count ; i < GameMaster.StageLevel + 2 ; ++i)
		{
			GameObject go = Instantiate(WorldAddItem) as GameObject;
			gridContainer.AddChild(go.transform);
			go.ResetScale();
			go.ResetPosition();

			// One frame later, the clone's onClick handlers are cleared and OnClickWorldSet is
			// left as the only one. The variable go is declared inside the loop body, so each
			// lambda captures its own clone.
			CoroutineCommon.CallWaitForOneFrame(() =>
			{
				go.GetComponent<UIButton>().onClick.Clear();
				go.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnClickWorldSet"));
			});
		}

		gridContainer.repositionNow = true;
		mainScrollView.ResetPosition();
	}

	/// <summary>
	/// Opens area selection only when another stage fits. If another tab is showing, it switches to
	/// Stages, which also rebuilds that list.
	/// </summary>
	public void OnClickAddStage()
	{
		SoundManager.PlaySE("ButtonPositive");
		if(CanAdditionalStage())
		{
			AreaSelectDialog.gameObject.SetActive(true);
		
			if(GameMaster.SelectedMainTab != MainLogicTab.Stages)
			{
				ChangeTab(MainLogicTab.Stages);
			}
		}
	}
		
	public void OnClickCloseAreaSelect()
	{
		AreaSelectDialog.gameObject.SetActive(false);
		SoundManager.PlaySE("CloseWindow");
	}

	/// <summary>
	/// Objects named by area number. OnClickSelectArea activates only the one whose name equals the
	/// selected number.
	/// </summary>
	public List<GameObject> imgAreaSizeList = new List<GameObject>();

	public int selectedAreaNo;

	/// <summary>
	/// Reads the area number from the clicked object's name with "AreaType" removed, e.g.
	/// "AreaType3" gives 3; a name that does not reduce to digits makes int.Parse throw. Area 1
	/// always goes on to the confirm dialog. Higher areas need an owned parts count above 0, and
	/// otherwise start a video or coin purchase and return without opening the dialog.
	/// </summary>
	public void OnClickSelectArea(GameObject area_object)
	{
		GameMaster.Instance.SelectAreaNo = int.Parse(area_object.name.Replace("AreaType", string.Empty));
		
		var stageNo = GameMaster.Instance.SelectAreaNo;
		if (stageNo > 1)
		{
			var tempPartsKey = StagePurchaseUtils.ToStagePartsKey(stageNo);
			var myParts = PartsManager.GetMyParts(tempPartsKey);
			// 持っていないステージなら、動画or コイン購入。なければ進む
			var isExists = (myParts != null && myParts.count > 0);
			if (isExists == false)
			{
				var item = area_object.GetComponent<StageItemUi>().Item;
				
				if (item.VideoReward)
				{
					// TakeUntilDestroy ends the purchase subscription when this object is
					// destroyed.
					StagePurchaseUtils.PurchaseByVideoAsync(stageNo)
						.TakeUntilDestroy(gameObject)
						.Subscribe();
				}
				else
				{
					// StageReleaseCoin is indexed from zero, so area 3 uses element 2.
					var cost = GameMaster.StageReleaseCoin[stageNo - 1];
					var isEnough = (GameMaster.Coin >= cost);
					// コインなら足りてるか
					if (isEnough)
					{
						StagePurchaseUtils.PurchaseByCoinAsync(cost, stageNo)
							.TakeUntilDestroy(gameObject)
							.Subscribe();
					}
					else
					{
						// 足りないので終了
						StagePurchaseUtils.ShowNotEnoughCoinsAsync().Subscribe();
					}
				}
				return;
			}
		}
		
		SoundManager.PlaySE("ButtonPositive");
		AreaSelectConfirmDialog.gameObject.SetActive(true);

		// The "D" format gives plain digits, so area 3 builds the key ending in "_screen_3"; the
		// description key below is built the same way.
		lblAreaName.text = Localization.Get("edit_preparation_stage_detail_screen_" + GameMaster.Instance.SelectAreaNo.ToString("D"));
		selectedAreaNo = GameMaster.Instance.SelectAreaNo;

		imgStageConfirmArea.mainTexture = Resources.Load<Texture>("Nobo/StageThumb/Stage" + selectedAreaNo);
		imgStageConfirmArea.depth = 20;
		imgStageConfirmArea.MakePixelPerfect(); 

		lblAreaDescription.text = Localization.Get("grand_detail_text_" + GameMaster.Instance.SelectAreaNo.ToString("D"));

		StageSize ste = new StageSize(GameMaster.Instance.SelectAreaNo);
		lblAreaSizeHorizontalValue.text = ste.Horizontal.ToString("N1");
		lblAreaSizeVerticalValue.text = ste.Vertical.ToString("N1");

		foreach(GameObject obj in imgAreaSizeList)
		{
			obj.SetActive (obj.name == GameMaster.Instance.SelectAreaNo.ToString("D"));
		}


		string stageName = string.Empty;
		// The default name is the localized "StageOfName" template with %%NAME%% replaced by the
		// user name, followed by the current stage count plus one, e.g. suffix 3 when two stages
		// exist.
		stageName = Localization.Get("StageOfName").Replace("%%NAME%%", GameMaster.Instance.user_name) + (WorldManager.GetMyStageDatas().Count + 1);

		inputStageName.value = stageName;
	}
	
	public void OnClickCloseStageEditStart()
	{
		SoundManager.PlaySE("CloseWindow");
		AreaSelectConfirmDialog.gameObject.SetActive (false);
	}

	/// <summary>
	/// Area numbers at or above Config.BossAreaTypeNo return silently. Otherwise the name must be
	/// non-empty and pass CheckNGWorld; on success a new stage is created with the area's default
	/// start and end points, saved, and the StageEdit scene is loaded. A failing name shows an
	/// input error.
	/// </summary>
	public void OnClickStageEditStart(UIButton button)
	{
		SoundManager.PlaySE("ButtonPositive");
		
		if(GameMaster.Instance.SelectAreaNo >= Config.BossAreaTypeNo)
		{
			return;
		}

		if(inputStageName.value.Length > 0 && GameMaster.CheckNGWorld(inputStageName.value))
		{
			// Disabling the button's collider stops further clicks on it while the stage is
			// created and the scene loads.
			button.GetComponent<Collider>().enabled = false;
			GameManager.Instance.editStartPos = Vector3.zero;
			WorldManager.CreateNewStage();
			WorldManager.GetStageData().area_type_no = GameMaster.Instance.SelectAreaNo;
			
			string start_point = WorldManager.Instance.GetDefaultStage(WorldManager.GetStageData().area_type_no, 1);
			string end_point = WorldManager.Instance.GetDefaultStage(WorldManager.GetStageData().area_type_no, 2);
			string stageName = inputStageName.value;
			
			WorldManager.SaveMyStage(start_point, end_point, 300, stageName, true);

			// Only area 10 also subtracts one from the owned parts count kept under its
			// StagePurchaseUtils parts key.
			if(GameMaster.Instance.SelectAreaNo == 10)
			{
				var tempKey = StagePurchaseUtils.ToStagePartsKey(GameMaster.Instance.SelectAreaNo);
				PartsManager.AddMyParts(tempKey, -1);
			}
					
			GameMaster.Instance.StageCreateMode = true;
			GameMaster.SetHeader(false);
			GameMaster.Instance.isFromEdit = false;

			myLoadLevel("StageEdit");
		}
		else
		{
			var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("input_error"), string.Empty);
			dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null);
			dialog.Show();
		}
	}


	/// <summary>
	/// Called through the IntegerDelegate given to each ClickStage. It selects the stage in
	/// WorldManager first, because GetStageName and GetStageData then read that selection. The
	/// clear flag takes one of two colours and label keys depending on whether cleared equals 1.
	/// stageDetailInfoLabels must hold at least four labels.
	/// </summary>
	public void OnSelectedStageData(int index)
	{
		SoundManager.PlaySE("ButtonPositive");
		
		WorldManager.SelectMyStageData(index);
		selectedStageIndex = index;
		inputDetailStageName.value = WorldManager.GetStageName();
		detailSgtageItem.StageData = WorldManager.GetStageData();

		selectedAreaNo = WorldManager.GetStageData().area_type_no;

		int cleared = WorldManager.GetStageData().cleared;
		clearFlag.GetComponent<UISprite>().color = cleared == 1 ? new Color(240f / 256f, 192f / 256f, 16f / 256f) : new Color(112f / 256f, 192f / 256f, 32f / 256f);
		clearFlag.GetComponentInChildren<UILabel>().text = Localization.Get(cleared == 1 ? "world_search_screen_user_world_tab_top_screen_4" : "world_search_screen_user_world_tab_top_screen_3");

		StageDetailDialog.gameObject.SetActive(true);

		WorldManager.SetStageInfo(stageDetailInfoLabels[0], stageDetailInfoLabels[1], stageDetailInfoLabels[2], stageDetailInfoLabels[3]);
	}

	/// <summary>
	/// StageCreateMode is set before the confirmation, so it stays set even if the user cancels. On
	/// OK the detail dialog closes; a successful DeleteStage plays a sound and rebuilds the list
	/// through ChangeTab, and a failure shows an error dialog.
	/// </summary>
	public void OnClickStageDelete()
	{
		GameMaster.Instance.StageCreateMode = true;
		SoundManager.PlaySE("ButtonPositive");
		var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("edit_preparation_stage_deleting_screen"), string.Empty);
		dialog.AddCancelButton(null);
		dialog.AddOKButton(() =>
		{
			StageDetailDialog.gameObject.SetActive(false);
			if(WorldManager.DeleteStage(selectedStageIndex))
			{
				SoundManager.PlaySE("StageDelete");
				ChangeTab(MainLogicTab.Stages);
			}
			else
			{
				var d = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("dialog_text_9"), string.Empty);
				d.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null);
				d.Show();
			}
		});
		dialog.Show();
	}
	
	/// <summary>
	/// Rebuilds the stage list through ChangeTab before hiding the detail dialog.
	/// </summary>
	public void OnClickCloseStageDetail()
	{
		SoundManager.PlaySE("CloseWindow");
		ChangeTab(MainLogicTab.Stages);
		StageDetailDialog.gameObject.SetActive(false);
	}

	public void OnClickStageNameSet()
	{
	}

	/// <summary>
	/// The NG-word check runs first. A name that passes but is empty does nothing. Otherwise the
	/// new name is saved and the selection is copied into GameMaster for the StageEdit scene.
	/// </summary>
	public void OnClickStageEdit()
	{
		SoundManager.PlaySE("ButtonPositive");
		if(!GameMaster.CheckNGWorld(inputDetailStageName.value))
		{
			var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("input_error"), string.Empty);
			dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null);
			dialog.Show();
		}
		else if(inputDetailStageName.value.Length > 0)
		{
			WorldManager.GetStageData().name = inputDetailStageName.value;
			GameMaster.SetSaveData();
			GameMaster.Instance.StageCreateMode = true;
			GameMaster.Instance.SelectStageNo = selectedStageIndex;
			GameMaster.Instance.SelectAreaNo = WorldManager.GetStageData().area_type_no;
			GameMaster.Instance.isFromEdit = false;
			
			myLoadLevel("StageEdit");
		}
	}

	/// <summary>
	/// The stage limit is checked only after OK. At the limit, CanAdditionalStage shows its warning
	/// and the detail dialog stays open.
	/// </summary>
	public void OnClickStageCopy()
	{
		SoundManager.PlaySE("ButtonPositive");
		var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("edit_preparation_stage_replication_screen"), string.Empty);
        dialog.AddCancelButton(null);
		dialog.AddOKButton(() =>
		{
			if(CanAdditionalStage())
			{
				StageDetailDialog.gameObject.SetActive(false);
				if(WorldManager.CopyStage(selectedStageIndex))
				{
					SoundManager.PlaySE("StageCopy");
					ChangeTab(MainLogicTab.Stages);
				}
				else
				{
					var d = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("dialog_text_9"), string.Empty);
					d.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null);
					d.Show();
				}
			}
		});
		dialog.Show();
	}

	/// <summary>
	/// In debug builds, a dialog asks whether to play invincible. Both buttons set
	/// GameMaster.IsDebugInvincibleMode before running PlayDelegate. Other builds run PlayDelegate
	/// directly and leave that flag unchanged.
	/// </summary>
	public void OnClickStagePlay()
	{
	    VoidDelegate PlayDelegate = () => 
	    {
	        SoundManager.PlaySE("ButtonPositive");
	        GameMaster.Instance.StageCreateMode = true;
	        GameMaster.Instance.SelectStageNo = selectedStageIndex;
	        GameMaster.Instance.SelectAreaNo = WorldManager.GetStageData().area_type_no;
	        GameMaster.SetGameMode(GameMode.PlayTest);
	        GameMaster.Instance.isFromEdit = false;
			myLoadLevel("Level");
	    };
	    
	    if(Debug.isDebugBuild) {
            var d = DefaultDialog.Instantiate(DialogStyle.Buttons, "デバッグ機能", "無敵状態でプレイしますか？");
            d.AddCancelButton(() => {
                GameMaster.IsDebugInvincibleMode = false;
                PlayDelegate();
            });
            d.AddOKButton(() => {
                GameMaster.IsDebugInvincibleMode = true;
                PlayDelegate();
            });
            d.Show();
        }
        else {
            PlayDelegate();
	    }
	}
	
	/// <summary>
	/// World slots are children of MyStageParent named "0" to "MaxStageCount-2". All are first
	/// cleared and made unclickable, then the world's stages fill the first slots with clicks
	/// enabled, then the next empty slot is enabled. Example: with MaxStageCount 6 there are slots
	/// 0 to 4; a world of 2 stages fills 0 and 1, enables 2, and leaves 3 and 4 disabled. With no
	/// world data, only slot "0" is made clickable.
	/// </summary>
	void UpdateWorldSetDetail()
	{
		WorldSetDialog.gameObject.SetActive(true);

		for(int i = 0 ; i < Config.MaxStageCount-1 ; ++i)
		{
			GameObject go = MyStageParent.transform.Find(string.Empty + i).gameObject;
			if(go)
			{
				go.GetComponent<ClickMyStage>().index = i;
				go.GetComponent<ClickMyStage>().StageData = null;
				go.GetComponent<ClickMyStage>().SelectStageDelegate = new IntegerDelegate(OnClickSetMyStage);
				go.GetComponent<UIButton>().enabled = false;
				go.GetComponent<Collider>().enabled = false;
				go.GetComponent<UIButton>().enabled = true;
			}
		}
		
		
		if(WorldManager.GetWorldData() != null)
		{
			inputWorldName.value = WorldManager.GetWorldName();
			List<StageData> stageDatas = WorldManager.GetWorldData().StageDatas;
			int stage_count = stageDatas.Count;
			
			// A world holding MaxStageCount stages is clamped to MaxStageCount-1, the number of
			// slots shown.
			if(stage_count == Config.MaxStageCount)
			{
				stage_count = Config.MaxStageCount-1;
			}
			
			int i = 0;
			
			for(; i < stage_count ; ++i)
			{
				GameObject go = MyStageParent.transform.Find(string.Empty + i).gameObject;
				if(go)
				{
					go.GetComponent<ClickMyStage>().StageData = stageDatas[i];
					go.GetComponent<UIButton>().enabled = false;
					go.GetComponent<Collider>().enabled = true;
					go.GetComponent<UIButton>().enabled = true;
				}
			}

			// Skipped when every shown slot is filled, since there is no next empty slot.
			if(i != Config.MaxStageCount-1)
			{
				GameObject go = MyStageParent.transform.Find(string.Empty + i).gameObject;
				go.GetComponent<UIButton>().enabled = false;
				go.GetComponent<Collider>().enabled = true;
				go.GetComponent<UIButton>().enabled = true;
			}
			

			// "#,0" adds group separators, so a total cost of 12345 shows as "×12,345".
			lblWorldCostValue.text = "×" + PartsManager.GetTotalCost(WorldManager.GetWorldData()).ToString("#,0");
			btnUpload.enabled = false;
			// Upload can be clicked only when at least one stage is placed.
			btnUpload.GetComponent<Collider>().enabled = (stage_count > 0);
			btnUpload.enabled = true;
		}
		else{
			GameObject go = MyStageParent.transform.Find("0").gameObject;
			if(go)
			{
				go.GetComponent<UIButton>().enabled = false;
				go.GetComponent<Collider>().enabled = true;
				go.GetComponent<UIButton>().enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Ignored in delete mode. With no saved stages it shows a notice and stops; otherwise
	/// waitCountWorld checks the published count before opening the dialog.
	/// </summary>
	public void OnClickWorldSet()
	{
		if(isDeleteMode)return;
		if(WorldManager.GetMyStageDatas().Count <= 0)
		{
			DefaultDialog.ShowDialogAsync(Localization.Get("edit_screen_no_stages_to_add_world"), string.Empty, DialogButtons.OK).Subscribe();
			return;
		}
		SoundManager.PlaySE("ButtonPositive");

		StartCoroutine(waitCountWorld());
	}




	/// <summary>
	/// Closing discards the world being assembled by setting WorldManager's world to null.
	/// </summary>
	public void OnClickCloseWorldSet()
	{
		WorldSetDialog.gameObject.SetActive(false);
		WorldManager.SetWorldData(null);
		SoundManager.PlaySE("CloseWindow");
	}
	
	/// <summary>
	/// A name that fails CheckNGWorld shows an error. A valid non-empty name is stored, and an
	/// empty one is replaced in the input by the world's current name.
	/// </summary>
	public void OnClickWorldNameSet()
	{
		SoundManager.PlaySE("ButtonPositive");
		if(!GameMaster.CheckNGWorld(inputWorldName.value))
		{
			var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("input_error"), string.Empty);
			dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null);
			dialog.Show();
		}
		else if(inputWorldName.value.Length > 0)
		{
			WorldManager.GetWorldData().name = inputWorldName.value;
		}
		else
		{
			inputWorldName.value = WorldManager.GetWorldName();
		}
	}
	
	/// <summary>
	/// Called by the ClickSetStage chosen for slot myStageIndex. If that stage is already marked
	/// IsSelected, the slot's entry is removed, and RemoveAt shifts later stages down one slot.
	/// Otherwise the stage replaces the slot's entry when ExistListKeyStage does not return -1, or
	/// is appended. The input name is then copied into the world and the slots are redrawn.
	/// </summary>
	public void OnClickSetStage(StageData mStageData, GameObject obj)
	{
		StageSelectDialog.gameObject.SetActive(false);
		GameObject go = MyStageParent.transform.Find(myStageIndex.ToString("D")).gameObject;
		bool used = obj.GetComponent<ClickSetStage>().IsSelected;

		if(used)
		{
			if(ExistListKeyStage(WorldManager.GetWorldData().StageDatas, myStageIndex) != -1)
			{
				WorldManager.GetWorldData().StageDatas.RemoveAt(myStageIndex);
			}
		}
		else
		{
			SoundManager.PlaySE("StageAdd");
			if(ExistListKeyStage(WorldManager.GetWorldData().StageDatas, myStageIndex) != -1)
			{
				WorldManager.GetWorldData().StageDatas[myStageIndex] = mStageData;
			}
			else
			{
				WorldManager.GetWorldData().StageDatas.Add(mStageData);
			}
		}
		
		WorldManager.GetWorldData().name = inputWorldName.value;
		UpdateWorldSetDetail();
	}

	/// <summary>
	/// Slots before Config.BossIndexNo accept non-boss areas only, and only stages with cleared
	/// equal to 1 unless isNotClearDebug is on. Later slots accept boss areas whether or not they
	/// are cleared. Example: a cleared area-2 stage fits slot 0 but not the boss slot.
	/// </summary>
	private bool StageAreaCheck(int index, StageData stage)
	{
		int area = stage.area_type_no;

		if(index < Config.BossIndexNo)
		{
			if(area < Config.BossAreaTypeNo)
			{
				if(isNotClearDebug)
				{
					return true;
				}
				else if(stage.cleared == 1)
				{
					return true;
				}
				
			}
		}
		else
		{
			if(area >= Config.BossAreaTypeNo)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Copies the input name into the world and stores its total parts cost. The upload runs only
	/// after OK in the confirm dialog; SubscribeWithState passes this as state, so the lambda
	/// captures nothing.
	/// </summary>
	public void OnClickUploadGame()
	{
		WorldManager.GetWorldData().name = inputWorldName.value;
		SoundManager.PlaySE("ButtonPositive");

		UploadCoin = PartsManager.GetTotalCost(WorldManager.GetWorldData());

		var dialog = UploadConfirmDialog.Create("main_worlduploadconfirm_ok", "main_worlduploadconfirm_cancel");
		dialog.ObserveOKClick()
			.TakeUntilDestroy(gameObject)
			.SubscribeWithState(this, (_, self) =>
		{
			self.UploadWorld();
		});
	}

	/// <summary>
	/// Serializes the stripped world with JsonMapper and posts it with the world name, the area
	/// string and the JSON as "binary". On success it bumps the PlayerPrefs upload counter, reports
	/// achievement progress, clears the world and saves twice. It then loads the Main scene with an
	/// interstitial once the notification's callback runs.
	/// </summary>
	[HideInInspector]
	public void UploadWorld()
	{
		WorldData work = WorldManager.GetWorldData();
		
		// remove unusable parts datas
		work = work.StripPartsDatas();
		
		string stageStr = JsonMapper.ToJson(work);

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("access_token", string.Empty + GameMaster.Instance.access_token);
		param.Add("name", string.Empty + WorldManager.GetWorldName());
		param.Add("stage_count", SetAreaString());
		param.Add("binary", string.Empty + stageStr);

		ApiManager.Request(this, "/games/upload", param, (response) =>
		{
			IDictionary jsonDictionary = (IDictionary)Json.Deserialize(response.text);
			GameMaster.Instance.access_token = (string)jsonDictionary["access_token"];

			var numKey = PlayerPrefs.GetInt("WorldUploadKey");
			PlayerPrefs.SetInt("WorldUploadKey", numKey + 1);
			
			// アップロード実績を送信
			var achieveParam = new Dictionary<string, string>();
			achieveParam.Add("access_token", string.Empty + GameMaster.Instance.access_token);
			achieveParam.Add("num", "1");
			achieveParam.Add("achievement_type", "6");
			ApiManager.Request(this, "/achievements/progress", achieveParam, acheiveResponse =>
			{
				IDictionary acheiveDictionary = (IDictionary)Json.Deserialize(acheiveResponse.text);
				GameMaster.Instance.access_token = (string)acheiveDictionary["access_token"];
				DefaultDialog.ShowNotification(Localization.Get("dialog_text_10"), string.Empty, 1.5f, () =>
				{
					GameMaster.Instance.isFromEdit = false;
					var sceneName = "Main";
					var adsConfig = AdConfig.Interstitial.WorldUpload();
					myLoadLevel(sceneName, 0.3f, null, adsConfig);
					
				});
				WorldManager.SetWorldData(null);
				GameMaster.SetSaveData();
				
				GameMaster.UploadCount++;
				GameMaster.SetSaveData();
			});
		});

	}

	/// <summary>
	/// Joins each stage's area number followed by an underscore, keeping the trailing one, e.g.
	/// areas 1, 3 and 5 give "1_3_5_".
	/// </summary>
	private string SetAreaString()
	{
		string stage_count_str = string.Empty;
		
		foreach(StageData data in WorldManager.GetWorldData().StageDatas)
		{
			stage_count_str = stage_count_str + data.area_type_no.ToString() + "_";
		}
		
		return stage_count_str;
	}

	/// <summary>
	/// Remembers the slot, opens the selection dialog and destroys the previous candidates. It then
	/// adds one ClickSetStage for each saved stage that StageAreaCheck allows in this slot, named
	/// after the stage's index in the saved list.
	/// </summary>
	void OnClickSetMyStage(int index)
	{
		myStageIndex = index;
		SoundManager.PlaySE("ButtonPositive");
		StageSelectDialog.gameObject.SetActive(true);

		UIGrid gridContainer = StageDialogParent.GetComponent<UIGrid>();

		foreach (Transform child in gridContainer.GetChildList())
		{
    		Destroy(child.gameObject);
		}

		gridContainer.Reposition();
		gridContainer.repositionNow = true;
		
		int stage_count = WorldManager.GetMyStageDatas().Count;
		bool isEmpty = true;
			
		for(int i = 0 ; i < stage_count ; ++i)
		{
			if(StageAreaCheck(index, WorldManager.GetMyStageDatas()[i]))
			{isEmpty = false;
				
				GameObject clone = Instantiate(StageSetItem, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
				if(clone)
				{
					clone.name = string.Empty + i;
					clone.GetComponent<ClickSetStage>().index = i;
					clone.GetComponent<ClickSetStage>().StageData = WorldManager.GetMyStageDatas()[i];
					clone.GetComponent<ClickSetStage>().SelectStageSetDelegate = new ClickSetStage.SelectDelegate(OnClickSetStage);
					
					GameObject usedImage = clone.GetComponent<ClickSetStage>().usedImage;
					usedImage.SetActive(false);
					
					// The Count check avoids indexing past the end for an empty slot. The slot's
					// current stage is matched to a saved stage by equal updated values, not by
					// reference.
					if(WorldManager.GetWorldData().StageDatas.Count > myStageIndex &&
					   WorldManager.GetWorldData().StageDatas[myStageIndex].updated == WorldManager.GetMyStageDatas()[i].updated)
					{
						clone.GetComponent<ClickSetStage>().IsSelected = true;
					}
					
					clone.SetParent(gridContainer.gameObject);
					clone.ResetScale();
					clone.ResetPosition();
					clone.ResetLocalPosition();
				}
			}
		}

		gridContainer.Reposition();
		gridContainer.repositionNow = true;
	}
	
	/// <summary>
	/// Closing refreshes the cost label, because choices made in the selection dialog may have
	/// changed the world's stages.
	/// </summary>
	public void OnClickCloseStageSelect()
	{
		StageSelectDialog.gameObject.SetActive(false);
		SoundManager.PlaySE("CloseWindow");
		
		lblWorldCostValue.text = "×" + PartsManager.GetTotalCost(WorldManager.GetWorldData()).ToString("#,0");
	}
	
	void OnClickPublicWorld(WorldData data)
	{
	}
	
	
	

	/// <summary>
	/// Starts the count request and yields frames until publishedWorld is no longer -1. Below the
	/// StageLevel + 2 limit it creates a new world, moves in the current stage when
	/// IsWorldSetClearedStage is set (clearing that flag), and opens the slots. At the limit it
	/// only logs.
	/// </summary>
	IEnumerator waitCountWorld()
	{
		CountPublishedWorld();

		while(publishedWorld == -1)
		{
			yield return 0;
		}

		Debug.Log("published : " + publishedWorld);

		if(publishedWorld < GameMaster.StageLevel + 2)
		{
			WorldManager.CreateNewWorld();

			if(WorldManager.IsWorldSetClearedStage)
			{
				WorldManager.GetWorldData().StageDatas.Add(WorldManager.GetStageData());
				WorldManager.IsWorldSetClearedStage = false;
			}

			UpdateWorldSetDetail();
		}
		else
		{
			Debug.Log("Count Over");
		}
	}
	
	
	
	/// <summary>
	/// Requests one game's details and stores the bracket-wrapped list in GameMaster.GameDetail. It
	/// reads "games" as a JSON string, maps it to WorldData with JsonMapper and passes the result
	/// to action.
	/// </summary>
	void GetWorldDataDetail(string id, System.Action<WorldData> action)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("access_token", string.Empty + GameMaster.Instance.access_token);
		param.Add("game_id", string.Empty + id);
		
		ApiManager.Request(this, "/games/detail", param, (response) =>
		{
			IDictionary jsonDictionary = (IDictionary)Json.Deserialize(response.text);
			GameMaster.Instance.access_token = (string)jsonDictionary["access_token"];
			IList jsonList = (IList)Json.Deserialize("[" + response.text + "]");
			GameMaster.Instance.GameDetail = jsonList;
			string modeStr = string.Empty;
			foreach(IDictionary sdk in jsonList)
			{
				modeStr = (string)sdk["games"];
			}
			action (JsonMapper.ToObject<WorldData>(modeStr));
		});
	}

	public void OnClickShareButton()
	{
		SoundManager.PlaySE("ButtonPositive");
		Utilities.Nintsuku.Common.ShareGame("1");
	}

	/// <summary>
	/// Set by OnClickDebug. When true, StageAreaCheck also lets uncleared non-boss stages into the
	/// normal slots.
	/// </summary>
	private bool isNotClearDebug;
	/// <summary>
	/// Both answers set the flag and rebuild the candidate list for the current slot, so the change
	/// shows at once.
	/// </summary>
	public void OnClickDebug()
	{
		var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, "デバッグ機能", "クリアしていないステージも表示しますか？");
		dialog.AddCancelButton(() => 
		{
			isNotClearDebug = false;
			OnClickSetMyStage(myStageIndex);
		});
		dialog.AddOKButton(() => 
		{
			isNotClearDebug = true;
			OnClickSetMyStage(myStageIndex);
		});

		dialog.Show();
	}
}
