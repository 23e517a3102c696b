/*
 * Runs the stage editor scene. Start reads the current stage data, places a static player marker
 * at the start point, counts cost, coins, coin boxes and enemies, draws the border lines and
 * builds one palette grid per parts category. Update pinch-zooms the edit camera with two fingers
 * unless the time edit panel is open. The button handlers show one category at a time, and
 * SelectedWindow indexes scrollViews, scrollBars and gridContents in parallel. They also toggle
 * player-start placement, eraser and map scrolling. SaveStage writes the grid maps before the
 * scene changes to test play or Main, and the recording handlers wrap Movie around those exits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using Utilities.Nintsuku;

/// <summary>
///  Logic controller class which handles logic for stage editing
/// </summary>
public class StageEditLogic : BaseLogic
{
	/// <summary>
	/// Target of SetPartCount, which redraws this button's icon and remaining-count label for a
	/// given part.
	/// </summary>
	public ClickParts selectParts; // 武）選択ブロック
	/// <summary>
	/// CancelEraser and clickEditPos read and reset its SelectedStateEraserParts.
	/// </summary>
	public ClickParts eraserParts; // 消しゴムブロック
	public GameObject BasePartsPref; // パーツボックスのベース
	/// <summary>
	/// Selected while the player start position is being placed; closePartsWindow and
	/// OpenPartsWindow set it back to Unselected, and setEditPosSprite picks the button images from
	/// it.
	/// </summary>
	public SelectState SelectedStateEditPlayerPos; // プレイヤー開始位置選択状態
	public UIButton btnPlayer; // プレイヤー配置ボタン
	public PlayerControl playerControl; // プレイヤー操作クラス
	public GameObject partsPanel; // パーツウインドウ

	public PartsBoxDetailPanel partsDetailPanel; // パーツ詳細画面

	[Header("【各種パーツ(カテゴリーごと)】")]
	public PartsWindow SelectedWindow;

	[Header("【シェーダー】")]
	public Shader shader_default; // 通常の描写
	public Shader shader_alpha; // 透過処理

	[Header("【上部のコスト部分】")]
	public UILabel CoinCountValue; // 持ち帰りコイン
	public UILabel StageCostValue; // ステージコスト

	[Header("【敵設置個数】")]
	public UILabel InstalledEnemyValue;

	[Header("【特別なボタン】")]
	public UIButton StartPosButton;// 開始地点に置くボタン
	public UIButton DeleteButton;// コインボックスのステータス表示
	public UIButton btnNext;// 次へボタン
	public UIButton btnPref;// 前へボタン
	public UIButton btnRec;// 記録ボタン

	[Header("【EditItem】")]
	public EditItem mEditItem;

	[Header("【グリッド】")]
	public UIGrid Grid;

	[Header("【選択時のアイテム】")]
	public ClickParts mClickParts;

	[Header("【ステージの選択領域】")]
	public LineRenderer StageBorderLeft;
	public LineRenderer StageBorderRight;
	public LineRenderer StageBorderTop;
	public LineRenderer StageBorderBottom;

	public Anchor leftAnchor;
	public Anchor rightAnchor;
	public Anchor topAnchor;
	public Anchor bottomAnchor;
	
	[Header("【ステージの制限時間】")]
	public int stageTime;
	public UILabel stageTimeLabel;

	public TimePanel TimeEditPanel;

	/// <summary>
	/// Set from the stage strings in Start, then changed by signed deltas through UpdateCost(int).
	/// </summary>
	[HideInInspector]public int TotalCost;  // ステージのトータルコスト
	/// <summary>
	/// Recounted by UpdateCoinCount(string, string), changed by UpdateCoin(int); SetPartsItem shows
	/// the maximum minus this value.
	/// </summary>
	[HideInInspector]public int CoinCount; // コインの取得個数
	/// <summary>
	/// Same pattern as CoinCount, shown on the coin box palette button.
	/// </summary>
	[HideInInspector]public int CoinBoxCount; // コインボックスの取得個数
	/// <summary>
	/// Compared against Config.StageEnemyMaxCount before test play starts.
	/// </summary>
	[HideInInspector]public int InstalledEnemyCount; // 敵設置個数
	[HideInInspector]public string OldPartkey = "-1";

	[Header("【パーツアイテムリストボタン】")]
	public Transform playerButton;
	public Transform blockButton;
	public Transform enemyButton;
	public Transform gimmickButton;
	public Transform sealButton;
	public UIButton deleteButton;
	public UIButton scrollButton;
	/// <summary>
	/// Parallel with scrollBars and gridContents: entry i holds the palette of parts category i +
	/// 1.
	/// </summary>
	public List<UIScrollView> scrollViews = new List<UIScrollView>();
	public List<UIScrollBar> scrollBars = new List<UIScrollBar>();
	public List<UIGrid> gridContents = new List<UIGrid>();

	public MapGenerator mapGenerator;
	private UISlider mHorizontalScrollBar;
	private UISlider mVerticalScrollBar;
	private StageEditCamera mStageEditCamera;

	/// <summary>
	/// Snapshot taken in Start after the world data is cleared; used to seed the counters.
	/// </summary>
	private string beforeStageData; // 変更前のデータを保存
	private string beforeBackgroundData; // 変更前のデータを保存

	public bool isTouchMove = false;
	//ピンチアウト、イン用
	private float backDist;

	/// <summary>
	/// Camera size limits for pinch zoom; v starts at 1 and is clamped into this range on the first
	/// pinch move.
	/// </summary>
	private float vMin = 4.8f;
	private float vMax = 25;
	private float v = 1;

	/// <summary>
	/// World-space midpoint of the two touches when the pinch began; the camera eases toward it
	/// while pinching.
	/// </summary>
	private Vector2 center = Vector2.zero;

	public float DraggingScale = 1.2f;

	public bool isTouchUIFrame;
	public ClickParts currentParts; // 現在選択しているパーツ（削除・スクロールにも対応）


	[Header("ドラッグ時に非表示になるアイテム")]
	public Transform left;
	public Transform right;
	public Trash trash;
	public GameObject arrow;

	public bool isClickingEraser;

	/// <summary>
	/// Factor applied to both scrollbar widget widths in ChangeScrollBarSize.
	/// </summary>
	private static float ScrollWidthMobilePer = 0.86f; //画像上のスクロールバーのiPhoneIPAD間のリサイズ倍率
	private static int Iphone4WidthSize = 961; //iPhone4横幅サイズ

	public bool IsScrollEnabled { get { return enableScroll; } }
	/// <summary>
	/// Gates AddHorizontalValue and AddVerticalValue; flipped by ChangeScrollable and switched off
	/// when player placement is selected.
	/// </summary>
	private bool enableScroll = false;

	/// <summary>
	/// Holds GameManager's editStartPos as it was at the end of the start-position setup in Start.
	/// </summary>
	public Vector3 beforeEditStartPos;

	/// <summary>
	/// Member order matters: the int values 0..3 index the palette lists, so a new category must
	/// keep the lists in the same order; None is 999.
	/// </summary>
	public enum PartsWindow
	{
		Block, Enemy, Gimmick, Seal,
		None = 999
	}

	void Start()
	{
		GameManager.UnSetPlayItem();

		GameMaster.SetHeader(false);
		GameMaster.SetGameMode(GameMode.PlayEdit);
		SoundManager.PlayBGM("Edit", 0.9f);

        WorldManager.SetWorldData(null);
		// Read after SetWorldData(null), so the snapshot comes from GetStageData at that point.
		beforeStageData = WorldManager.GetStageData().data; // 現在のステージデータを保存
		beforeBackgroundData = WorldManager.GetStageData().bg_data; // 背景データを保存

		mStageEditCamera = GameObject.Find("MainCamera").GetComponent<StageEditCamera>();
		mStageEditCamera.ResetCameraPosition(6.8f);

		// 編集・背景レイヤーの初期化
		SetLayer(StageLayer.STAGE);

		//プレイヤー位置の初期化
		if(WorldManager.GetStageData().start_x == 0.0f && WorldManager.GetStageData().start_y == 0.0f) {
			// A start of exactly (0, 0) is treated as unset, and the configured default is written
			// into the stage data.
			WorldManager.GetStageData().start_x = Config.PlayerDefaultPositionX;
			WorldManager.GetStageData().start_y = Config.PlayerDefaultPositionY;
		}

		// editStartPos mirrors the stage start point.
		SingletonMonoBehaviour<GameManager>.Instance.editStartPos.x = WorldManager.GetStageData().start_x;
		SingletonMonoBehaviour<GameManager>.Instance.editStartPos.y = WorldManager.GetStageData().start_y;

		//Stage構成要素ブロックの設置
		Parts tmp = PartsManager.FindPartsFromCache("1");
		// The selected-parts preview starts with part "1", and its sprite is set directly as well.
		SetPartsItem(mClickParts.gameObject, tmp);
		mClickParts.image.sprite2D = tmp.sprite;

		//Player初期配置
		Vector3 startPos = new Vector3(WorldManager.GetStageData().start_x, WorldManager.GetStageData().start_y + Config.PlayerDefaultPositionYPlus,  0);
		// The marker is moved through its parent transform and raised by
		// Config.PlayerDefaultPositionYPlus above the stored start.
		playerControl.transform.parent.transform.position = startPos;
		// The body is removed and gravity set to zero, so the marker stays where it is put.
		Destroy(playerControl.playerBody);
		playerControl.GetComponent<Rigidbody2D>().gravityScale = 0;
		beforeEditStartPos = SingletonMonoBehaviour<GameManager>.Instance.editStartPos;
		// スクロールバーのサイズを調整
		ChangeScrollBarSize();

		// "#,0" groups thousands, e.g. 12345 becomes "12,345".
		CoinCountValue.text = GameMaster.Coin.ToString("#,0");
		
		// Counters are filled before SetPartsWindow because SetPartsItem reads them for the
		// remaining-count labels.
		UpdateCost(beforeStageData, beforeBackgroundData);
		UpdateCoinCount(beforeStageData, beforeBackgroundData);
		UpdateCoinBoxCount(beforeStageData, beforeBackgroundData);
		UpdateInstalledEnemy(beforeStageData);

		stageTime = WorldManager.GetStageData().time;
		stageTimeLabel.text = GameManager.ExchangeTimeScore(stageTime, true, " ", 500f);

		// The border lines are sized from the map dimensions.
		SetStageBorder(mapGenerator.xMax, mapGenerator.yMax);

		//ウィンドウ系セットアップ
		SetPartsWindow();

		//詳細パネルの更新用デリゲート作成
		partsDetailPanel.boxUpdateDelegate = delegate (BoxData data) {
			// After the detail panel changes a box, the open category's labels are recomputed.
			SetItemCountObject();
		};
	}

	protected override void Update()
	{
		// While the time edit panel is open, touch input does not zoom.
		if (TimeEditPanel.isActive)
		{
			return;
		}
		if (Input.touchCount >= 2)
		{
			Touch t1 = Input.GetTouch(0);
			Touch t2 = Input.GetTouch(1);

			// 2点をタッチし始めたとき
			if (t2.phase == TouchPhase.Began)
			{
				// 2点間の距離を求める
				backDist = Vector2.Distance(t1.position, t2.position);
				// The midpoint is converted using the camera's z as depth, giving the world point
				// to drift toward.
				center = Camera.main.ScreenToWorldPoint(new Vector3((t1.position.x + t2.position.x) / 2, (t1.position.y + t2.position.y) / 2, mStageEditCamera.transform.position.z));
			}
			else if (t1.phase == TouchPhase.Moved && t2.phase == TouchPhase.Moved)
			{
				// Moves 10% of the remaining distance each frame, and z is pinned to -10.
				Vector3 pos = Vector3.Lerp(mStageEditCamera.transform.position, center, 0.1f);
				pos.z = -10;
				mStageEditCamera.transform.position = pos;
				float dist = Vector2.Distance(t1.position, t2.position);	// 2点間の距離を求める
				// Spreading the fingers shrinks v: from 200 px to 240 px gives v += (200 - 240) /
				// 20 = -2, a smaller camera size, which zooms in.
				v += (backDist - dist) / 20f;	// 前回の距離との差を出して、少しスケールを調整
				backDist = dist;	//距離を保存
				// Cameraのサイズを還例制御
				if (v > 1 * vMax)
				{
					// Clamped to [4.8, 25] before it is applied.
					v = 1 * vMax;
				}
				else if (v < 1 * vMin)
				{
					v = 1 * vMin;
				}
				if (v != 0.0f)
				{
					mStageEditCamera.SetCameraSize(v);
				}
			}
		}
	}


	//枠線を置く
	private void SetStageBorder(int x, int y)
	{
		// 左枠
		StageBorderLeft.SetPosition(0, new Vector3(0.4f, -0.72f, 0));
		// Each border is a two-point LineRenderer offset from the map size, e.g. x = 100, y = 20
		// puts the right line at x = 90.6, from y = -0.72 to 18.73.
		StageBorderLeft.SetPosition(1, new Vector3(0.4f, y - 1.27f, 0));
		// 右枠
		StageBorderRight.SetPosition(0, new Vector3(x - 9.4f, -0.72f, 0));
		StageBorderRight.SetPosition(1, new Vector3(x - 9.4f, y - 1.27f, 0));
		//横枠
		StageBorderTop.SetPosition(0, new Vector3(0.4f, y - 1.4f, 0));
		StageBorderTop.SetPosition(1, new Vector3(x - 9.45f, y - 1.4f, 0));
		StageBorderBottom.SetPosition(0, new Vector3(0.4f, -0.6f, 0));
		StageBorderBottom.SetPosition(1, new Vector3(x - 9.45f, -0.6f, 0));
	}

	#region ステージのコスト
	/// <summary>
	/// Full recount from the stage and background strings, replacing any deltas applied so far.
	/// </summary>
	public void UpdateCost(string data, string bg_data)
	{
		TotalCost = PartsManager.GetTotalCost(data, bg_data);
		StageCostValue.text = string.Empty + TotalCost;
	}

	/// <summary>
	/// Adds a signed delta, e.g. -3 when a part costing 3 is removed, and refreshes the label.
	/// </summary>
	public void UpdateCost(int sum) { TotalCost += sum; StageCostValue.text = string.Empty + TotalCost; }
	#endregion


	#region コイン・コインボックス個数
	/// <summary>
	/// Recounts coins from the stage string only.
	/// </summary>
	public void UpdateCoinCount(string data, string bg_data)
	{
		CoinCount = PartsManager.GetCoinCount(data);
	}

	public void UpdateCoin(int sum) { CoinCount += sum; }

	public void UpdateCoinBoxCount(string data, string bg_data)
	{
		CoinBoxCount = PartsManager.GetCoinBoxCount(data);
	}

	public void UpdateCoinBox(int sum) { CoinBoxCount += sum; }

	public int GetCoinCount() { return CoinCount; }

	public int GetCoinBoxCount() { return CoinBoxCount; }
	#endregion

	#region 設置敵個数
	/// <summary>
	/// Full recount from the stage string, then the remaining-enemy label is refreshed.
	/// </summary>
	public void UpdateInstalledEnemy(string data)
	{
		InstalledEnemyCount = PartsManager.GetEnemyCount(data);
		ReflectInstalledEnemyText();
	}

	public void UpdateInstalledEnemy(int sum)
	{
		InstalledEnemyCount += sum;
		ReflectInstalledEnemyText();
	}

	public int GetInstalledEnemyCount() { return InstalledEnemyCount; }

	private void ReflectInstalledEnemyText()
	{
		// Shows how many more enemies may be placed; with a maximum of 10 and 12 installed it
		// reads "-2", and clickPlayButton refuses to start in that case.
		InstalledEnemyValue.text = string.Empty + (Config.StageEnemyMaxCount - GetInstalledEnemyCount());
	}

	#endregion
	#region パーツウインドウ関連
	//パーツウインドウの表示
	private void SetPartsWindow()
	{
		// The panel and each view stay active while buttons are added and the grid is laid out;
		// afterwards everything is hidden, so no category starts open.
		partsPanel.SetActive(true);

		for (int i = 0; i < scrollViews.Count; i++)
		{
			UIGrid grid = gridContents[i];
			scrollViews[i].gameObject.SetActive(true);
			// List index 0 holds category 1, and so on.
			int partsType = i + 1;

			foreach(ItemMaster item in PartsManager.ShowableItemsByCategory(partsType))
			{
				Parts parts = PartsManager.FindPartsFromCache(item.PartsKey.ToString());

				// Only parts enabled for the player get a palette button.
				if (PartsManager.IsEnableMyParts(parts.key))
				{
					GameObject obj = Instantiate(BasePartsPref, Vector3.zero, Quaternion.identity) as GameObject;
					obj.SetParent(grid.gameObject);
					obj.ResetScale();
					obj.ResetLocalPosition();
					// The object name must stay the part key: SetItemCountObject looks the part up
					// again by child.name.
					obj.name = parts.key;
					obj.GetComponent<ClickParts>().partsKey = parts.key; // キーを設定
					obj.GetComponent<ClickParts>().longPressDelegate = ShowPartsDetail;
					// Lets dragging a palette button scroll its view.
					obj.AddComponent<UIDragScrollView>();

					SetPartsItem(obj, parts);
				}
			}
			grid.repositionNow = true;
			scrollViews[i].ResetPosition();
			scrollViews[i].UpdateScrollbars(true);

			scrollViews[i].gameObject.SetActive(false);
		}

		partsPanel.SetActive(false);
	}
	public void SetItemCountObject()
	{
		// Needs SelectedWindow to be a category; re-runs SetPartsItem on every button of the open
		// grid to refresh counts.
		UIGrid grid = gridContents[(int)SelectedWindow];
		foreach(Transform child in grid.GetChildList())
		{
			SetPartsItem(child.gameObject, PartsManager.FindPartsFromCache(child.name));
		}
	}

	public void UpdateSelectingItemCount()
	{
		// Needs currentParts to be set; refreshes only that button.
		SetPartsItem(currentParts.gameObject, PartsManager.FindPartsFromCache(currentParts.partsKey));
	}

	//パーツウインドウの個別パーツの設置
	public void SetPartsItem(GameObject go, Parts parts)
	{
		// Objects without ClickParts are left untouched.
		ClickParts cp = go.GetComponent<ClickParts>();
		if (cp == null) { return; }
		cp.partsKey = parts.key;

		//カテゴリが１のものはコインブロックしか残り個数情報がない
		if (parts.category == "1")
		{
			if (parts.key == "2")
			{
				// Coin box: remaining = maximum minus boxes placed, e.g. 5 - 2 shows "3".
				cp.countLabel.text = string.Empty + (Config.StageCoinBoxMaxCount - GetCoinBoxCount());
				cp.extraCount.SetActive(false);
			}
			else if (parts.key == "8")
			{
				cp.countLabel.text = string.Empty + (Config.StageCoinMaxCount - GetCoinCount());
				cp.extraCount.SetActive(false);
			}
			else
			{
				// Other category-1 parts use the frame without a count and an empty label.
				cp.imgFrame.mainTexture = cp.frameWithoutCount;
				cp.countLabel.text = string.Empty;
				cp.extraCount.SetActive(false);
			}
		}
		else if (parts.key == "0")
		{
			// 削除ツール
			cp.countLabel.text = string.Empty;
			cp.extraCount.SetActive(false);
		}
		else
		{
			// ギミックのケース
			// ステージ上のパーツ数を数えて残り設置可能数を表示する
			int usedParts = PartsManager.CountStageUsedParts(parts.key, mapGenerator, false);
			int remain = usedParts;
			
			if (remain < 0) remain = 0;
			cp.countLabel.text = remain.ToString();

			//追加アイテムが有る場合は、NETの他に表示する
			int numEx = StageEditExtraItemManager.Current.GetExtraItems(parts.key);
			if (usedParts < 0) numEx = numEx + usedParts; // ステージで使った分を引く

			// The extra badge shows only when at least one extra remains.
			if (numEx >= 1) {
				cp.extraCount.SetActive(true);
				cp.extraCountLabel.text = numEx.ToString();
			} else {
				cp.extraCount.SetActive(false);
			}
		}

		cp.image.sprite2D = parts.sprite;// スプライト設定

		if (cp.frame == null) { return; }// フレームがないものはここで終了
	}

	public void SetPartCount(Parts part)
	{
		SetPartsItem(selectParts.gameObject, part);
	}

	//編集・背景レイヤー切り替え時の背景
	public void SetLayer (StageLayer mStageLayer) {
		if (mStageLayer == StageLayer.STAGE)
		{
			SetStageAlpha(1);
		}
		else if (mStageLayer == StageLayer.BG)
		{
			SetStageAlpha(0.5f);
		}
	}

	private void SetStageAlpha(float s)
	{
		// Children with a SpriteRenderer are tinted directly; otherwise the child named "editor"
		// is tinted, and children with neither are skipped.
		foreach (Transform child in mapGenerator.stageContainerParent.transform)
		{
			SpriteRenderer mSprite = child.gameObject.GetComponent<SpriteRenderer>();
			if (mSprite)
			{
				Color mColor = mSprite.color;
				mColor.a = s;
				mSprite.color = mColor;
			}
			else
			{
				Transform mWarp = child.Find("editor");
				if (mWarp == null)
					continue;
				SpriteRenderer mEditor = mWarp.gameObject.GetComponent<SpriteRenderer>();

				Color mColor = mEditor.color;
				mColor.a = s;
				mEditor.color = mColor;
			}
		}
	}
	#endregion
	#region ボタンイベント

	//設定ボタン
	public void clickSettingButton()
	{
		SoundManager.PlaySE("ButtonPositive");
		// Editing input and recording pause while the dialog is open; Cancel turns both back on.
		mEditItem.enabled = false;
		Movie.PauseRecording(true);
		// Shared exit path: stop recording, save, drop the stage cache, then load Main with an
		// interstitial ad config.
		VoidDelegate backDelegate = delegate {
			if (Movie.IsRecording()) {
				Movie.StopRecording();
			}

			SaveStage();
			GameManager.RemoveStageCache(); // ステージのキャッシュを削除
			string nextScene = "Main";
			InterstitialAdConfig config = AdConfig.Interstitial.EditEnd();
			myLoadLevel (nextScene, 0.3f, offset:null, interstitialConfig:config);
		};
		string value = string.Empty;
		// The warning text is set only when extra items exist.
		if (StageEditExtraItemManager.current.extraItems.Count > 0)
		{
			value = Localization.Get("reset_worning");
		}
		var dialog = DefaultDialog.Instantiate (DialogStyle.Buttons, Localization.Get("generic_button_4"), value);
		dialog.AddCancelButton(delegate
		{
			if (mEditItem != null)
				mEditItem.enabled = true;
			Movie.PauseRecording(false);
		});

		dialog.AddOKButton (delegate
		{
			// The extra item manager is destroyed before leaving. If recording, the user chooses
			// between Cancel, which takes the exit path, and OK, which shares the movie.
			Destroy(StageEditExtraItemManager.current.gameObject);
			if (Movie.IsRecording()) {
				Movie.StopRecording();
				DefaultDialog dialogRec;
				string title = Localization.Get("Rec_QuitEditConfTitle");
				dialogRec = DefaultDialog.Instantiate(DialogStyle.Buttons, title, Localization.Get ("Rec_QuitEditConfValue"));
				dialogRec.AddCancelButton(backDelegate);
				dialogRec.AddOKButton(ShowRecMovie, true);
				dialogRec.Show();
			} else {
				backDelegate();
			}
		}, true);

		dialog.Show();
	}

	public void ShowOverInstalledEnemyDialog()
	{
		// Single-button notice, shown when too many enemies are placed.
		var dialog = DefaultDialog.Instantiate (DialogStyle.Buttons, Localization.Get("dialog_text_11"), string.Empty);
		dialog.AddButton (DDButtonColor.White, DDBIcon.Non, Localization.Get("generic_button_3"));
		
		dialog.Show();
	}

	//プレイボタン
	public void clickPlayButton()
	{
		// Test play is refused while more enemies are placed than Config.StageEnemyMaxCount.
		if (GetInstalledEnemyCount() > Config.StageEnemyMaxCount)
		{
			ShowOverInstalledEnemyDialog();
			return;
		}
		// Saves the map first, then switches to PlayTest mode, resets lives and loads the Level
		// scene.
		VoidDelegate PlayDelegate = delegate() {

			SaveStage();

			SoundManager.PlaySE("se_transitions");

			GameMaster.SetGameMode(GameMode.PlayTest);
			GameManager.LifeReset();
			myLoadLevel ("Level", 0.3f, offset: null, interstitialConfig: null);
		};

		VoidDelegate playDelegate = delegate () {
			PlayDelegate();
		};

		// An active recording is stopped first; Cancel in the prompt continues to test play, and
		// OK shares the movie.
		if (Movie.IsRecording()) {
			Movie.StopRecording();
			DefaultDialog dialog;
			string title = Localization.Get("Rec_QuitEditConfTitle");
			dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, Localization.Get ("Rec_QuitEditConfValue"));
			dialog.AddCancelButton(Debug.isDebugBuild ? playDelegate : PlayDelegate);
			dialog.AddOKButton(ShowRecMovie, true);
			dialog.Show();
		} else {
			if (Debug.isDebugBuild) {
				playDelegate();
			} else {
				PlayDelegate();
			}
		}
	}

	//ブロック選択ボタン
	public void clickBlockButton() {
		// Each category button follows the same steps: reposition Grid, shift the pressed button
		// 20 units along x, then open its window.
		Grid.Reposition();
		blockButton.transform.localPosition = new Vector3(blockButton.localPosition.x + 20f, blockButton.localPosition.y, blockButton.transform.localPosition.z);
		OpenPartsWindow(PartsWindow.Block);
	}

	// ハザードブロック・特殊ブロック選択ボタン
	public void clickEnemyButton() {
		Grid.Reposition();
		enemyButton.transform.localPosition = new Vector3(enemyButton.localPosition.x + 20f, enemyButton.localPosition.y, enemyButton.transform.localPosition.z);
		OpenPartsWindow(PartsWindow.Enemy);
	}

	// ギミックボタン
	public void clickGimmickButton() {
		Grid.Reposition();
		gimmickButton.transform.localPosition = new Vector3(gimmickButton.localPosition.x + 20f, gimmickButton.localPosition.y, gimmickButton.transform.localPosition.z);
		OpenPartsWindow(PartsWindow.Gimmick);
	}

	// シールボタン
	public void clickSealButton() 
	{
		Grid.Reposition();
		sealButton.transform.localPosition = new Vector3(sealButton.localPosition.x + 20f, 
		                                                   sealButton.localPosition.y, sealButton.transform.localPosition.z);
		OpenPartsWindow(PartsWindow.Seal);
	}

	private void OpenPartsWindow(PartsWindow window)
	{		
		// Pressing the category that is already open changes nothing.
		if (SelectedWindow == window)
		{
			//同じリストなら閉じない
		}
		else
		{
			// closePartsWindow hides the range indicator, so the Gimmick indicator has to be shown
			// after it.
			closePartsWindow();

			if (window == PartsWindow.Gimmick) { mEditItem.ShowRangeIndicator(); }

			// Opening a category clears the part being placed, the current palette selection and
			// player placement.
			mEditItem.editPartsKey = "-1";
			currentParts = null;
			SelectedStateEditPlayerPos = SelectState.Unselected;
			// SelectedWindow is set before it is used as the list index below.
			SelectedWindow = window;
			int index = (int)SelectedWindow;
			SoundManager.PlaySE("ButtonPositive");
			partsPanel.SetActive(true);

			// Every view is hidden, then only the chosen one is shown.
			foreach (UIScrollView view in scrollViews) { view.gameObject.SetActive(false); }

			scrollViews[index].gameObject.SetActive(true);

			SetItemCountObject();

			StartCoroutine(UpdatePartsWindow(index));
		}
	}

	public void UpdateScroll()
	{
		StartCoroutine(UpdatePartsWindow((int)SelectedWindow));
	}

	private IEnumerator UpdatePartsWindow(int index)
	{
		// Waits for the end of the frame before reading the scrollbar; an index of -1 stops here.
		yield return new WaitForEndOfFrame();

		if (index == -1)
			yield break;

		// Arrows are usable only when the content does not fit, e.g. barSize 0.6 < 0.975 enables
		// them.
		btnNext.enabled = scrollBars [index].barSize < 0.975f;
		btnPref.enabled = scrollBars [index].barSize < 0.975f;
		btnPref.gameObject.SetActive (true);
		btnNext.gameObject.SetActive (true);

		// At the left end the previous arrow hides, and at the right end the next arrow hides.
		if (scrollBars [(int)SelectedWindow].value < 0.01f)
			btnPref.gameObject.SetActive(false);
		if (scrollBars [(int)SelectedWindow].value > 0.99f)
			btnNext.gameObject.SetActive(false);
	}

    // メニュー画面を閉じるボタン
	public void OnClickClosePartsWindow()
	{
		SoundManager.PlaySE("ButtonNegative");
		closePartsWindow();
		// Set to None after closing, so the next category press is not treated as the same window.
		SelectedWindow = PartsWindow.None;
	}

	#endregion

	#region 初期配置持ちアイテム関連
	public void closePartsWindow() {
		// 表示されているすべてのパネルを閉じる

		partsPanel.SetActive(false);
		// The current palette button's selected look is reset at the end of this frame.
		ResetSelectedAnimation();

		// If placement is on, it is turned off and the start button images are refreshed.
		if (SelectedStateEditPlayerPos == SelectState.Selected) {
			SelectedStateEditPlayerPos = SelectState.Unselected;
			setEditPosSprite();
		}

		mEditItem.HideRangeIndicator();
	}

	public void CancelEraser()
	{
		// Only acts while the eraser is selected; it is set to Unselected before EraserCancel
		// runs.
		if (eraserParts.SelectedStateEraserParts == SelectState.Selected)
		{
			eraserParts.SelectedStateEraserParts = SelectState.Unselected;
			eraserParts.EraserCancel();
		}
	}
	#endregion

	private void ShowRecMovie() {
		// The record button turns gray before the movie is shared under the stage name.
		btnRec.defaultColor = Color.gray;
		Movie.ShareMovie("edit_name", WorldManager.GetStageName());
	}

	private IEnumerator RecEnableDelay() {
		btnRec.enabled = false;
		// The collider is off until the next fixed update and then on again, so the record button
		// cannot be clicked within that step.
		btnRec.GetComponent<Collider>().enabled = false;
		btnRec.enabled = true;
		yield return new WaitForFixedUpdate();
		btnRec.enabled = false;
		btnRec.GetComponent<Collider>().enabled = true;
		btnRec.enabled = true;
	}

	public void OnClickRec() {
		SoundManager.PlaySE("ButtonPositive");
		// Movie.RecOn decides whether recording is allowed at all; if not, the settings-off dialog
		// appears.
		if (Movie.RecOn()) {
			if (Movie.IsRecording()) {
				// Tapping while recording shares the movie and clears the recording and mic flags.
				SoundManager.PlaySE("ButtonNegative");
				ShowRecMovie();
				Movie.SetRecOn(false);
				Movie.SetMicOn(false);
				StartCoroutine(RecEnableDelay());
			} else { // Start Recording
				Movie.SetRecOn(true);
				SoundManager.PlaySE("ButtonPositive");
				VoidDelegate StartRecording = delegate {
					Movie.StartRecording();
					btnRec.defaultColor = Color.white;
					StartCoroutine(RecEnableDelay());
				};
				DefaultDialog dialog;
				string title = Localization.Get("Edit_Mic_Recording_Conf");
				dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, string.Empty);
				// Both answers start recording; they differ only in whether the mic flag is on.
				dialog.AddCancelButton(delegate {
					Movie.SetMicOn(false);
					StartRecording();
				});
				dialog.AddOKButton(delegate {
					Movie.SetMicOn(true);
					StartRecording();
				}, true);
				dialog.Show();
			}
		} else {
			Movie.ShowSettingsOffDialog();
		}
	}

	private void MicEnableErrorCallback(string message) {
		// The mic is switched off, and an active recording pauses until the error dialog is
		// confirmed.
		Movie.SetMicOn(false);
		if (Movie.IsRecording()) {
			Movie.PauseRecording(true);
		}
		DefaultDialog dialog;
		string title = Localization.Get("Authority_Error_Mic_Title");
		dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, Localization.Get("Authority_Error_Mic_Message"));
		dialog.AddOKButton(delegate {
			if (Movie.IsRecording()) {
				Movie.PauseRecording(false);
			}
		});
		dialog.Show();
	}

	#region ステージの作成共通処理
	//自分ステージの作成テストプレイ・作成確定（マイステージ選択画面する処理）
	private void SaveStage() {

		//縦横(xYmax)のステージ作成
		string stageData = string.Empty;
		// Rows follow the first array index up to yMax and columns the second up to xMax, e.g.
		// xMax 3 and yMax 2 give "a,b,c\nd,e,f\n", with a newline after every row.
		string bgData = string.Empty;

		for (int i = 0; i < mapGenerator.yMax; i++) {
			for (int j = 0; j < mapGenerator.xMax; j++) {
				if (j > 0) {
					stageData += ",";
					bgData += ",";
				}
				stageData += string.Empty + mapGenerator.stage_map [i, j];
				bgData += string.Empty + mapGenerator.bg_map [i, j];
			}
			stageData += "\n";
			bgData += "\n";
		}

		// The stage time is saved with an empty name.
		WorldManager.SaveMyStage(stageData, bgData, stageTime, string.Empty, false);
	}

	#endregion

	#region ステージの移動（スクロール）関連

	public void SetHorizontal() {
	}

	public void AddHorizontalValue(float delta)
	{
		// Camera moves only while scroll mode is on.
		if(enableScroll) { mStageEditCamera.AddCameraPosition(delta, 0); }
	}

	public void SetVertical() {
		mStageEditCamera.MovingMap(-1, mVerticalScrollBar.value);
	}

	public void AddVerticalValue(float delta)
	{
		if(enableScroll) { mStageEditCamera.AddCameraPosition(0, delta); }
	}

	public void ChangeScrollable() { enableScroll = !enableScroll; }
	#endregion

	#region 編集用パーツ関連
	/// <summary>設定ボタン画像をセット</summary>
	public void setEditPosSprite() {
		// Returns early while no part is being placed ("-1").
		if (mEditItem.editPartsKey == "-1") { return; }

		// During placement the start button shows its off image and the preview shows the standing
		// character; otherwise the button shows the character and the preview shows the selected
		// part.
		bool pos = SelectedStateEditPlayerPos == SelectState.Selected;
		if (pos)
		{
			StartPosButton.GetComponent<UISprite>().spriteName = "btn_character_off";
			StartPosButton.normalSprite = "btn_character_off";

			mClickParts.imgCharacter.spriteName = GameMaster.CharacterId == 33 ? "icon_nindo_stand" : "icon_nazuna_stand";
		}
		else
		{
			StartPosButton.GetComponent<UISprite>().spriteName = GameMaster.CharacterId == 33 ? "btn_nindo" : "btn_nazuna";
			StartPosButton.normalSprite = GameMaster.CharacterId == 33 ? "btn_nindo" : "btn_nazuna";

			Parts parts = PartsManager.FindPartsFromCache(mEditItem.editPartsKey);
			mClickParts.image.sprite2D = parts.sprite;
			SetPartsItem(mClickParts.gameObject, parts);
		}

		// The character image and the part image, count label and count frame are always shown in
		// opposite states.
		mClickParts.imgCharacter.enabled = pos;
		mClickParts.image.enabled = !pos;
		mClickParts.countLabel.enabled = !pos;
		mClickParts.imgCountFrame.enabled = !pos;
	}

	/// <summary>消しゴムボタン画像をセット</summary>
	public void setDeleteSprite() {
	}

	public void clickEditPos() {
		Grid.Reposition();
		playerButton.localPosition = new Vector3(playerButton.localPosition.x + 20f, playerButton.localPosition.y, playerButton.localPosition.z);

		// Toggles placement; both paths close the parts window first.
		if (SelectedStateEditPlayerPos == SelectState.Selected) {
			closePartsWindow();
			SelectedStateEditPlayerPos = SelectState.Unselected;
		}
		else {
			closePartsWindow();
			SelectedStateEditPlayerPos = SelectState.Selected;
			// Selecting placement cancels the eraser (state Canceled) and turns off map scroll
			// mode, resetting the scroll button colour.
			if (eraserParts.SelectedStateEraserParts == SelectState.Selected) {
				eraserParts.SelectedStateEraserParts = SelectState.Canceled;
				eraserParts.EraserCancel();
			}

			if (IsScrollEnabled)
			{
				ChangeScrollable();
				scrollButton.defaultColor = Color.white;
			}
		}
		// The parts panel is closed at this point, so no category counts as open.
		SelectedWindow = PartsWindow.None;
		SoundManager.PlaySE((SelectedStateEditPlayerPos == SelectState.Selected) ? "ButtonPositive" : "ButtonNegative");
		setEditPosSprite();
	}
	#endregion

	#region スクロール用関数
	//次前スクロール方向ボタンメソッド
	public void clickLeftScrollButton()
	{
		// Step size depends on barSize: above 0.5 jump to the start; above 0.3 step by 0.5;
		// otherwise step by 1.2 × barSize, e.g. 0.25 moves 0.3.
		if(scrollBars[(int)SelectedWindow].barSize > 0.5f)
		{
			scrollBars[(int)SelectedWindow].value = 0;
			btnNext.gameObject.SetActive(false);
		}
		else if (scrollBars[(int)SelectedWindow].barSize > 0.3)
		{
			scrollBars[(int)SelectedWindow].value -= 0.5f;
			btnNext.gameObject.SetActive(true);
		}
		else
		{
			scrollBars[(int)SelectedWindow].value -= scrollBars[(int)SelectedWindow].barSize * 1.2f;
			btnNext.gameObject.SetActive(true);
		}
	}

	public void clickRightScrollButton()
	{
		// Mirror of the left button: the same three step sizes toward value 1.
		if(scrollBars[(int)SelectedWindow].barSize > 0.5f)
		{
			scrollBars[(int)SelectedWindow].value = 1;
			btnPref.gameObject.SetActive(false);
		}
		else if (scrollBars[(int)SelectedWindow].barSize > 0.3f)
		{
			scrollBars[(int)SelectedWindow].value += 0.5f;
			btnPref.gameObject.SetActive(true);
		}
		else
		{
			scrollBars[(int)SelectedWindow].value += scrollBars[(int)SelectedWindow].barSize * 1.2f;
			btnPref.gameObject.SetActive(true);
		}
	}
	#endregion

	public void ShowPartsDetail(string partsKey)
	{
        return;
	}

	/// <summary>
	///  スクロールバーのサイズを端末に応じて調整
	/// </summary>
	/// 
	private void ChangeScrollBarSize() {
		// Both widths shrink by the 0.86 factor and truncate to int, e.g. 200 becomes 172, but
		// only when the UI root and horizontal scrollbar are both found.
		UIRoot mUIRoot = GameObject.Find("2D UI").GetComponent<UIRoot>();
		if (mUIRoot != null && mHorizontalScrollBar != null) {
			//画面サイズを元に、画像上のスクロールバーサイズ調整する
			mHorizontalScrollBar.foregroundWidget.width = (int)(mHorizontalScrollBar.foregroundWidget.width * ScrollWidthMobilePer);
			mHorizontalScrollBar.backgroundWidget.width = (int)(mHorizontalScrollBar.backgroundWidget.width * ScrollWidthMobilePer);
		}
	}

	public void SetTouchMove() { isTouchMove = !isTouchMove; }

	/// <summary>リセットボタン</summary>
	public void OnClickResetButton() {
		DefaultDialog dialog;

		// Cancel does nothing; OK replaces the stage with the defaults.
		dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("edit_preparation_stage_deleting_screen"), string.Empty);
		dialog.AddCancelButton(delegate {
		});

		dialog.AddOKButton(delegate {
			DeleteStage();
		}, true);

		dialog.Show();
	}

	public void OnClickTimeEditPanel()
	{
		TimeEditPanel.Show();
	}
	/// <summary>ステージの削除</summary>
	public void DeleteStage() {
		// 空のステージを保存
		string stageData = SingletonMonoBehaviour<WorldManager>.Instance.GetDefaultStage(
			WorldManager.GetStageData().area_type_no, 1);
		// Uses the default layouts for the stage's area type: 1 for the stage map, 2 for the
		// background.
		string bgData = SingletonMonoBehaviour<WorldManager>.Instance.GetDefaultStage(
			WorldManager.GetStageData().area_type_no, 2);

		string name = WorldManager.GetStageName();

		// The name is kept, the time is set to 300, the cache is cleared and the StageEdit scene
		// reloads, so Start runs again.
		WorldManager.SaveMyStage(stageData, bgData, 300, name, false);
		GameManager.RemoveStageCache(); // ステージのキャッシュを削除
		SceneManager.LoadScene("StageEdit");
	}

	public void ResetSelectedAnimation()
	{
		// With no current selection there is nothing to reset.
		if (currentParts == null) { return; }
		StartCoroutine(waitResetAnime(currentParts));
	}

	private IEnumerator waitResetAnime(ClickParts parts)
	{
		// After waiting a frame: stops the animation, restores the frame colour, moves y back to
		// initPos.y and restores the button colour.
		yield return new WaitForEndOfFrame();

		if (parts.anime != null)
		{
			parts.anime.SetBool("PlayAnimation", false);
			parts.imgRareFrame.color = Color.white;
		}
		parts.transform.position = new Vector3(parts.transform.position.x, parts.initPos.y,parts.transform.position.z);
		parts.GetComponent<UIButton>().defaultColor = Color.white; // 正常に表示されてるのなら明るさ無し（明るさを元に戻す）
	}

	public void SetActiveLeftRightUI(bool isActive)
	{
		// The left and right controls always show in the opposite state to the trash.
		left.gameObject.SetActive(isActive);
		right.gameObject.SetActive(isActive);
		trash.gameObject.SetActive(!isActive);
    }
}
