/*
 * Holds the per-run state of a stage-based action game in one singleton: the play state (Wait,
 * Play, Dead, Destory, Clear), lives, per-stage coins and time scores, drop-part bookkeeping and a
 * hidden cached copy of the stage. Most of the API is static and reads or writes the singleton
 * instance, so callers need no reference to the component. A run goes WorldStart (reset to Wait),
 * then StageStart (Play plus the stage time limit), CountDownTime each frame, and then StageGoal,
 * StageRemovePlayer or BossCrushing. Those leave Play, fold the elapsed time into timeScores and
 * invoke the one delegate registered for that outcome.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Utilities.Nintsuku;
using Action = System.Action;
using System.Collections.ObjectModel;

/// <summary>
/// State transitions as the methods below make them: Wait to Play through StageStart or
/// GamePlayWaiting(false); Play to Dead through StageDeadPlayer; Play or Dead to Destory in
/// StageRemovePlayer; Destory to Wait in WorldGameOver; Play to Clear in StageGoal; Play to Wait in
/// BossCrushing.
/// </summary>
public enum GamePlayState {
	/// <summary>
	/// プレイヤーの登場を待つ
	/// </summary>
	Wait = 0,
	/// <summary>
	/// 操作可能状態
	/// </summary>
	Play = 1,
	/// <summary>
	/// プレイヤーが死んだ
	/// </summary>
	Dead = 2,
	/// <summary>
	/// プレイヤーを排除
	/// </summary>
	Destory = 3,
	/// <summary>
	/// ゴールへ到達
	/// </summary>
	Clear = 4,
}

/// <summary>
/// Singleton component. Its static members all resolve through
/// SingletonMonoBehaviour&lt;GameManager&gt;.Instance, so they need a live instance in the scene.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager> {
	//影を使っているかどうか(予め中止プレイヤーを生成してアニメーションを数フレーム進めておいたもの)
	public bool UsingShadow = false;
	/// <summary>
	/// Start point returned by GetStartPosition while UsingShadow is true. WorldStart sets it back
	/// to zero.
	/// </summary>
	public Vector2 ShadowPosition = Vector2.zero;

	//ステージ開始時の残機数
	private const int DefaultStageLife = 3;
	private const int DefaultLifeUpCoin = 100;

	//タイマーの表示上限(59分59.99秒)
	private const float MaxTime = 59 * 60 + 59.99f;

	//ドロップ状態
	[HideInInspector] public int[] DropPer = new int[4];
	//コインボックス内容粗
	[HideInInspector] public int[] CoinBoxPer = new int[10];

	//通常のコインボックスプレハブ
	public GameObject CoinBoxPrefab;

	//ゲーム状態
	private GamePlayState gamePlayStatus = GamePlayState.Wait;
	//ボス出現状態
	private bool isBossWarning = false;
	// ギミック情報
	private GimmickDetailManager gimmickDetailList = new GimmickDetailManager();
	// エフェクト管理
	private EffectManager effectManager = new EffectManager();

	public GameObject AutoTileBlockA = null;
	public GameObject AutoTileBlockB = null;
	public GameObject AutoTileBlockC = null;
	public GameObject AutoTileBlockE = null;
	public GameObject AutoTileBlockF = null;

	public GameObject AutoTileBlockC_REV = null;
	public GameObject AutoTileBlockE_REV = null;
	public GameObject AutoTileBlockF_REV = null;

	public GameObject AutoTileBlock2A = null;
	public GameObject AutoTileBlock2B = null;
	public GameObject AutoTileBlock2C = null;
	public GameObject AutoTileBlock2E = null;
	public GameObject AutoTileBlock2F = null;

	public GameObject AutoTileBlockC2_REV = null;
	public GameObject AutoTileBlockE2_REV = null;
	public GameObject AutoTileBlockF2_REV = null;

	public GameObject AutoTileBlock3A = null;
	public GameObject AutoTileBlock3B = null;
	public GameObject AutoTileBlock3C = null;
	public GameObject AutoTileBlock3E = null;
	public GameObject AutoTileBlock3F = null;

	public GameObject AutoTileBlockC3_REV = null;
	public GameObject AutoTileBlockE3_REV = null;
	public GameObject AutoTileBlockF3_REV = null;

	public GameObject AutoTileBlock4A = null;
	public GameObject AutoTileBlock4B = null;
	public GameObject AutoTileBlock4C = null;
	public GameObject AutoTileBlock4E = null;
	public GameObject AutoTileBlock4F = null;

	public GameObject AutoTileBlockC4_REV = null;
	public GameObject AutoTileBlockE4_REV = null;
	public GameObject AutoTileBlockF4_REV = null;

	public GameObject AutoTileBlock5A = null;
	public GameObject AutoTileBlock5B = null;
	public GameObject AutoTileBlock5C = null;
	public GameObject AutoTileBlock5E = null;
	public GameObject AutoTileBlock5F = null;

	public GameObject AutoTileBlockC5_REV = null;
	public GameObject AutoTileBlockE5_REV = null;
	public GameObject AutoTileBlockF5_REV = null;

	public GameObject AutoTileBlock7A = null;
	public GameObject AutoTileBlock7B = null;
	public GameObject AutoTileBlock7C = null;
	public GameObject AutoTileBlock7E = null;
	public GameObject AutoTileBlock7F = null;

	public GameObject AutoTileBlockC7_REV = null;
	public GameObject AutoTileBlockE7_REV = null;
	public GameObject AutoTileBlockF7_REV = null;

	public GameObject AutoTileBlock9A = null;
	public GameObject AutoTileBlock9B = null;
	public GameObject AutoTileBlock9C = null;
	public GameObject AutoTileBlock9E = null;
	public GameObject AutoTileBlock9F = null;

	public GameObject AutoTileBlockC9_REV = null;
	public GameObject AutoTileBlockE9_REV = null;
	public GameObject AutoTileBlockF9_REV = null;

	public GameObject AutoTileBlock10A = null;
	public GameObject AutoTileBlock10B = null;
	public GameObject AutoTileBlock10C = null;
	public GameObject AutoTileBlock10E = null;
	public GameObject AutoTileBlock10F = null;

	public GameObject AutoTileBlockC10_REV = null;
	public GameObject AutoTileBlockE10_REV = null;
	public GameObject AutoTileBlockF10_REV = null;

	//下に実体がある竹槍
	public GameObject AutoTileTakeyariBottom = null;
	public GameObject AutoTileTakeyariBottom337 = null;
	public GameObject AutoTileTakeyariBottom338 = null;
	public GameObject AutoTileTakeyariBottom339 = null;
	public GameObject AutoTileTakeyariBottom340 = null;
	public GameObject AutoTileTakeyariBottom341 = null;
	public GameObject AutoTileTakeyariBottom342 = null;
	public GameObject AutoTileTakeyariBottom343 = null;
	public GameObject AutoTileTakeyariBottom344 = null;
	public GameObject AutoTileTakeyariBottom345 = null;
	public GameObject AutoTileTakeyariBottom346 = null;

	/// <summary>
	/// Item slots whose use state is kept in playItemState1 to playItemState4.
	/// </summary>
	public List<PlayItem> PlayItems = new List<PlayItem>();

	//ステージコイン情報
	[HideInInspector] public List<int> StageCoinList = new List<int>();
	/// <summary>
	/// Coin numbers checked by LoadingStageCache: a cached coin object is kept only if its CoinNo
	/// is in StageCoinList.
	/// </summary>
	[HideInInspector] public List<int> StageCoinBoxList = new List<int>();
	//コインボックス内コイン取得情報
	[HideInInspector] public List<int> StageCoinBoxCoinList = new List<int>();


	//ステージ獲得コイン
	[HideInInspector] public int[] coins = new int[5];
	//ステージコインボックスコイン
	[HideInInspector] public int[] coinboxs = new int[5];
	//ステージタイムスコア
	[HideInInspector] public float[] timeScores = new float[5];


	//中断した時のからのやり直しのためのフラグ
	[HideInInspector] public bool Retry = false;

	//上記中断したときの装備情報を保持する変数
	public PlayItem.State playItemState1 = PlayItem.State.UnSet;
	/// <summary>
	/// Backing fields for the static PlayItemState properties. They are public so the Inspector can
	/// also show and set them.
	/// </summary>
	public PlayItem.State playItemState2 = PlayItem.State.UnSet;
	public PlayItem.State playItemState3 = PlayItem.State.UnSet;
	public PlayItem.State playItemState4 = PlayItem.State.UnSet;
	//感電死対策フラグ
	public static bool IsAlreadyGotDropCoinAtShuriken = false;
	/// <summary>
	/// Static flags, so they are shared across instances and are not cleared by Reset.
	/// </summary>
	public static bool IsAlreadyGotDropCoinAtDummy = false;

	// ドロップパーツ情報
	public List<List<DropPartsData>> dropPartsDatas = new List<List<DropPartsData>>();
	// ドロップパーツ取得情報
	public List<List<DropPartsData>> dropPartsGetDatas = new List<List<DropPartsData>>();

	/// <summary>
	/// Kill counts keyed by the name that KillingEnemy normalises. Reset replaces the dictionary
	/// only in the Main, PlayUser, PlayStory and PlayEvent modes.
	/// </summary>
	public Dictionary<string, int> killerEnemyDatas = new Dictionary<string, int>();
	//取得したコインボックスのキー情報
	public List<int> dropCoinBoxs = new List<int>();

	// ラウンドスタートしたかどうか
	public static bool IsStartedWorld = false;

	/// <summary>
	/// Pool that GetDropPartsListByCategoryRare filters by category and rarity when picking a drop.
	/// </summary>
	[HideInInspector] public List<Parts> StagePartsList = new List<Parts>();

	//開放されたコインBOXを残して行くリスト
	[HideInInspector] public List<string> UnlockCoinBoxList = new List<string>();

	[HideInInspector] public int stage_no = 0;

	/// <summary>
	/// Set by LifeReset, RestoreLives and EnableVideoBonus, and lowered by one in
	/// StageRemovePlayer. When it reaches zero or less, the game is over.
	/// </summary>
	private int lives;
	/// <summary>
	/// 0 after LifeReset and 1 once EnableVideoBonus has run. This class only exposes it through
	/// ExtraHP.
	/// </summary>
	private int extraHP;
	private bool videoBonus = false;
	/// <summary>
	/// Cleared by Reset. Otherwise it changes only through the public setter.
	/// </summary>
	private int videoContinueCount = 0;

	[HideInInspector] public int displayCoin = 0;
	/// <summary>
	/// Remaining time for the current stage. StageStart sets it, CountDownTime lowers it, and
	/// SetTimeScore turns it into elapsed time.
	/// </summary>
	private float timeScore = 0f;
	[HideInInspector] public int total_get_coin = 0;

	[HideInInspector] public Vector3 editStartPos = Vector3.zero;

	[HideInInspector] public int xMax = 0;
	[HideInInspector] public int yMax = 0;

	private Utilities.Nintsuku.VoidDelegate StageClearDelegate = null;
	private Utilities.Nintsuku.VoidDelegate StageRemoveDelegate = null;
	private Utilities.Nintsuku.VoidDelegate GameOverDelegate = null;
	private Utilities.Nintsuku.VoidDelegate BossCrushDelegate = null;
	private Utilities.Nintsuku.VoidDelegate OneLifeUpDelegate = null;

	[HideInInspector] public string DropKeyUserStage = string.Empty;

	/// <summary>
	/// Inactive holder under this manager. Its first child is the cached stage copy.
	/// </summary>
	private GameObject stageCache = null;

	/// <summary>
	/// While true, CountDownTime does not lower the remaining time.
	/// </summary>
	public bool isChangingPlayer;

	//ワールドイベントのドロップパーツキー
	private List<string> DecoSealPartsKeys = new List<string>() {
		"254",
		"255",
		"256",
		"257",
		"258",
		"259",
		"260",
		"261",
		"262",
		"263",
		"264",
		"265"
	};

	/// <summary>
	/// Array.AsReadOnly wraps the array, so callers can read the IDs but can neither replace nor
	/// change them through this collection.
	/// </summary>
	public ReadOnlyCollection<int> CoinItemID = Array.AsReadOnly(
		                                            new int[] {
			0,
			48,
			49,
			50,
			51,
			52,
			53,
			54,
			55
		});


	/// <summary>
	/// Only this class can replace the manager; outside code only reaches the shared instance.
	/// </summary>
	public static GimmickDetailManager GimmickDetailList {
		get {
			return SingletonMonoBehaviour<GameManager>.Instance.gimmickDetailList;
		}
		private set {
			SingletonMonoBehaviour<GameManager>.Instance.gimmickDetailList = value;
		}
	}
	public static EffectManager Effect {
		get {
			return SingletonMonoBehaviour<GameManager>.Instance.effectManager;
		}
		private set {
			SingletonMonoBehaviour<GameManager>.Instance.effectManager = value;
		}
	}


	/// <summary>
	/// Static access to the item state of slot 1. Reads and writes go straight to the instance
	/// field.
	/// </summary>
	public static PlayItem.State PlayItemState1 {
		get {
			return SingletonMonoBehaviour<GameManager>.Instance.playItemState1;
		}
		set {
			SingletonMonoBehaviour<GameManager>.Instance.playItemState1 = value;
		}
	}
	/// <summary>
	/// In test mode the getter reports UnSet whatever is stored, but the setter still stores the
	/// value. The stored state comes back once test mode ends.
	/// </summary>
	public static PlayItem.State PlayItemState2 {
		get {

			if (GameMaster.IsTestMode()) {
				return PlayItem.State.UnSet;
			}

			return SingletonMonoBehaviour<GameManager>.Instance.playItemState2;
		}
		set {
			SingletonMonoBehaviour<GameManager>.Instance.playItemState2 = value;
		}
	}
	public static PlayItem.State PlayItemState3 {
		get {
			return SingletonMonoBehaviour<GameManager>.Instance.playItemState3;
		}
		set {
			SingletonMonoBehaviour<GameManager>.Instance.playItemState3 = value;
		}
	}
	/// <summary>
	/// Same test-mode rule as PlayItemState2: reads give UnSet, writes are still stored.
	/// </summary>
	public static PlayItem.State PlayItemState4 {
		get {

			if (GameMaster.IsTestMode()) {
				return PlayItem.State.UnSet;
			}

			return SingletonMonoBehaviour<GameManager>.Instance.playItemState4;
		}
		set {
			SingletonMonoBehaviour<GameManager>.Instance.playItemState4 = value;
		}
	}
	/// <summary>
	/// Read-only from outside. Lives change only through LifeReset, RestoreLives, EnableVideoBonus
	/// and StageRemovePlayer.
	/// </summary>
	public int Lives
	{
		get {
			return lives;
		}
	}
	public int ExtraHP
	{
		get {
			return extraHP;
		}
	}
	/// <summary>
	/// Each Set...Delegate call replaces the one handler held for that event; passing null removes
	/// it. The handlers run only from the methods that check for null before they invoke.
	/// </summary>
	public static void SetStageClearDelegate(Utilities.Nintsuku.VoidDelegate d)
	{
		SingletonMonoBehaviour<GameManager>.Instance.StageClearDelegate = d;
	}
	public static void SetStageRemoveDelegate(Utilities.Nintsuku.VoidDelegate d)
	{
		SingletonMonoBehaviour<GameManager>.Instance.StageRemoveDelegate = d;
	}
	public static void SetGameOverDelegate(Utilities.Nintsuku.VoidDelegate d)
	{
		SingletonMonoBehaviour<GameManager>.Instance.GameOverDelegate = d;
	}
	public static void SetBossCrushDelegate(Utilities.Nintsuku.VoidDelegate d)
	{
		SingletonMonoBehaviour<GameManager>.Instance.BossCrushDelegate = d;
	}
	public static void SetOneLifeUpDelegate(Utilities.Nintsuku.VoidDelegate d)
	{
		SingletonMonoBehaviour<GameManager>.Instance.OneLifeUpDelegate = d;
	}

	public bool IsVideoBonusEnabled
	{
		get { return this.videoBonus; }
	}

	public int VideoContinueCount
	{
		get { return this.videoContinueCount; }
		set { this.videoContinueCount = value; }
	}

	/// <summary>
	/// Grants the bonus once per life reset: it adds one life and sets extraHP to 1. For example, 2
	/// lives become 3. Later calls do nothing until LifeReset clears videoBonus.
	/// </summary>
	public void EnableVideoBonus()
	{
		if (this.videoBonus) {
			return;
		}

		this.videoBonus = true;
		this.lives++;
		this.extraHP = 1;
	}

	/// <summary>
	/// With no argument, lives become 3. Any given value, including zero or a negative one, is
	/// stored unchanged.
	/// </summary>
	public void RestoreLives(int? value = null)
	{
		this.lives = value ?? 3;
	}

	/// <summary>
	/// Creates the StageCache holder as an inactive child, so a cached stage copy stays in the
	/// hierarchy without running. The static IsStartedWorld flag is cleared each time the manager
	/// wakes.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		stageCache = new GameObject("StageCache");
		stageCache.transform.parent = base.transform;
		stageCache.SetActive(false);
		IsStartedWorld = false;
	}

	//ステージ毎の獲得コイン
	public static int StageGetCoin() {
		// Indexes the five-slot coins array with the current stage index from WorldManager.
		return SingletonMonoBehaviour<GameManager>.Instance.coins[WorldManager.GetStageIndex()];
	}

	//ワールド毎の獲得コイン
	public static int TotalGetZeni() {
		// Adds up every slot of coins, including stages not played yet, which stay 0 after
		// CoinReset.
		int totalcoin = 0;
		foreach (int coin in SingletonMonoBehaviour<GameManager>.Instance.coins) {
			totalcoin += coin;
		}
		return totalcoin;
	}

	public static int TotalGetCoin() {
		return TotalGetZeni();
	}

	//ゲームクリアタイム
	public static float GameClearTime() {
		// Sum of the elapsed seconds that SetTimeScore has added for each stage slot.
		float totalTime = 0;
		foreach (float time in SingletonMonoBehaviour<GameManager>.Instance.timeScores) {
			totalTime += time;
		}
		return totalTime;
	}

	/// <summary>
	/// 所持していたアイテム使用フラグをリセット
	/// </summary>
	[HideInInspector]
	public static void UnSetPlayItem() {
		// Goes through the static setters, which store UnSet even in test mode.
		PlayItemState1 = PlayItem.State.UnSet;
		PlayItemState2 = PlayItem.State.UnSet;
		PlayItemState3 = PlayItem.State.UnSet;
		PlayItemState4 = PlayItem.State.UnSet;
	}

	/// <summary>
	/// ゲーム状態取得
	/// </summary>
	/// <returns>ゲーム状態</returns>
	[HideInInspector]
	public static GamePlayState GetGamePlayState()
	{
		return SingletonMonoBehaviour<GameManager>.Instance.gamePlayStatus;
	}

	/// <summary>
	/// ゲーム状態がプレイ状態であるか
	/// </summary>
	/// <returns><c>true</c> プレイ状態 <c>false</c>プレイ状態以外</returns>
	[HideInInspector]
	public static bool IsPlaying()
	{
		return GetGamePlayState() == GamePlayState.Play;
	}

	/// <summary>
	/// ゲーム待機状態の切り替え
	/// </summary>
	/// <param name="isWait">ゲーム状態</param>
	[HideInInspector]
	public static void GamePlayWaiting(bool isWait = true)
	{
		// Sets Wait or Play without checking the current state, so it can overwrite Dead, Destory
		// or Clear.
		SingletonMonoBehaviour<GameManager>.Instance.gamePlayStatus = isWait ? GamePlayState.Wait : GamePlayState.Play;
	}

	/// <summary>
	/// ボスWarning状態であるか
	/// </summary>
	/// <returns><c>true</c> ボスWarning状態 <c>false</c>ボスWarning状態以外</returns>
	public static bool IsBossWarning()
	{
		return SingletonMonoBehaviour<GameManager>.Instance.isBossWarning;
	}

	/// <summary>
	/// ボスWarning状態切り替え
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public static void SetBossWarning(bool flag)
	{
		SingletonMonoBehaviour<GameManager>.Instance.isBossWarning = flag;
	}

	/// <summary>
	/// ステージキャッシュ取得
	/// </summary>
	/// <returns>ステージ情報</returns>
	public static GameObject GetStageCache()
	{
		// Returns null if the holder is missing or destroyed (Unity's Object bool check) or has no
		// children. Otherwise it returns the first child, even if several copies were added.
		return SingletonMonoBehaviour<GameManager>.Instance.stageCache && SingletonMonoBehaviour<GameManager>.Instance.stageCache.transform.childCount > 0 ? SingletonMonoBehaviour<GameManager>.Instance.stageCache.transform.GetChild(0).gameObject : null;
	}
	/// <summary>
	/// ステージキャッシュ削除
	/// </summary>
	public static void RemoveStageCache()
	{
		// Destroys the holder together with the cached stage. It then creates a fresh, empty,
		// inactive holder under this manager, so later SetStageCache calls still have a parent.
		Destroy(SingletonMonoBehaviour<GameManager>.Instance.stageCache);
		SingletonMonoBehaviour<GameManager>.Instance.stageCache = new GameObject("StageCache");
		SingletonMonoBehaviour<GameManager>.Instance.stageCache.transform.parent = SingletonMonoBehaviour<GameManager>.Instance.transform;
		SingletonMonoBehaviour<GameManager>.Instance.stageCache.SetActive(false);
	}

	/// <summary>
	/// ステージキャッシュ設定
	/// </summary>
	/// <param name="stageContainer">ステージ情報</param> 
	public static void SetStageCache(GameObject stageContainer)
	{
		// The holder is active only while the copy is made and parented. The copy takes the
		// source's name instead of Unity's "(Clone)" suffix, so the path lookup in
		// LoadingStageCache can find it by name. Each call adds another child.
		SingletonMonoBehaviour<GameManager>.Instance.stageCache.SetActive(true);
		GameObject stageObj = GameObject.Instantiate(stageContainer) as GameObject;
		stageObj.name = stageContainer.name;
		stageObj.SetParent(SingletonMonoBehaviour<GameManager>.Instance.stageCache);
		SingletonMonoBehaviour<GameManager>.Instance.stageCache.SetActive(false);
	}



	//	ステージ情報キャッシュ読み込み
	public static bool LoadingStageCache(GameObject stageContainer)
	{
		// Returns false when there is no cache, leaving the caller to build the stage another way.
		// When there is one, it removes coins from the cached copy and returns true.
		if (SingletonMonoBehaviour<GameManager>.Instance.stageCache && SingletonMonoBehaviour<GameManager>.Instance.stageCache.transform.childCount > 0) {
			SingletonMonoBehaviour<GameManager>.Instance.stageCache.SetActive(true);

			// GameObject.Find finds only active objects, which is why the holder is switched on
			// first. The path expects the cached child to be named StageContainer.
			GameObject stageCacheObj = GameObject.Find("StageCache/StageContainer").gameObject;

			for (int i = 0; i < stageCacheObj.transform.childCount; i++) {
				// Only children named "8" are treated as coins. Destroy is deferred by Unity until
				// the end of the frame, so childCount and the indices stay stable during this
				// loop.
				if (stageCacheObj.transform.GetChild(i).name == "8") {
					//取ると消えるオブジェクトを
					if (!SingletonMonoBehaviour<GameManager>.Instance.StageCoinList.Contains(stageCacheObj.transform.GetChild(i).gameObject.GetComponentInParent<Coin>().CoinNo)) {
						Destroy(stageCacheObj.transform.GetChild(i).gameObject);
					}
				}
			}
			SingletonMonoBehaviour<GameManager>.Instance.stageCache.SetActive(false);
			return true;
		}
		return false;
	}

	//コインが取れた時の処理
	public static void CoinCountUp(int getCoin = 1) {
		// The on-screen total always grows. The per-stage total is left alone in PlayTest mode, so
		// test plays do not change stage results.
		SingletonMonoBehaviour<GameManager>.Instance.displayCoin += getCoin;
		if (GameMaster.GetGameMode() != GameMode.PlayTest) {
			SingletonMonoBehaviour<GameManager>.Instance.coins[WorldManager.GetStageIndex()] += getCoin;
		}

	}

	/// <summary>
	/// ゲーム内データリセット
	/// </summary>
	public static void Reset()
	{
		// Clears the boss flag and continue count, then lives, coins and gimmick status. Drop-part
		// data, kill counts and coin boxes are replaced only in the listed modes; every other mode
		// keeps them.
		SingletonMonoBehaviour<GameManager>.Instance.isBossWarning = false;
		SingletonMonoBehaviour<GameManager>.Instance.videoContinueCount = 0;
		LifeReset();
		CoinReset();
		ClearGimmickStatus();

		// パーツ情報リセット
		switch (GameMaster.GetGameMode()) {
		case GameMode.Main:
		case GameMode.PlayUser:
		case GameMode.PlayStory:
		case GameMode.PlayEvent:
			SingletonMonoBehaviour<GameManager>.Instance.dropPartsDatas = new List<List<DropPartsData>>();
			SingletonMonoBehaviour<GameManager>.Instance.dropPartsGetDatas = new List<List<DropPartsData>>();
			SingletonMonoBehaviour<GameManager>.Instance.killerEnemyDatas = new Dictionary<string, int>();
			SingletonMonoBehaviour<GameManager>.Instance.dropCoinBoxs = new List<int>();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 残機リセット
	/// </summary>
	public static void LifeReset() {
		// PlayTest starts with 0 lives, so the first StageRemovePlayer takes it to -1 and goes
		// straight to game over. Tutorial gets 10000 lives, and every other mode gets
		// DefaultStageLife (3).
		switch (GameMaster.GetGameMode()) {
		case GameMode.PlayTest:
			SingletonMonoBehaviour<GameManager>.Instance.lives = 0;
			break;
		case GameMode.Tutorial:
			SingletonMonoBehaviour<GameManager>.Instance.lives = 10000;
			break;
		default:
			SingletonMonoBehaviour<GameManager>.Instance.lives = DefaultStageLife;
			break;
		}
		SingletonMonoBehaviour<GameManager>.Instance.extraHP = 0;
		SingletonMonoBehaviour<GameManager>.Instance.videoBonus = false;
	}

	/// <summary>
	/// コインリセット
	/// </summary>
	public static void CoinReset()
	{
		SingletonMonoBehaviour<GameManager>.Instance.displayCoin = 0;
		// Clears Config.MaxStageCount slots of coins and coinboxs. Both arrays hold five entries.
		for(int i = 0; i < Config.MaxStageCount; i++) {
			SingletonMonoBehaviour<GameManager>.Instance.coins[i] = 0;
			SingletonMonoBehaviour<GameManager>.Instance.coinboxs[i] = 0;
		}
	}

	/// <summary>
	/// ラウンドスタート
	/// </summary>
	public static void WorldStart()
	{
		// Clears the items and sets Wait, then zeroes time slots 0 through Config.BossIndexNo
		// inclusive. It selects stage 0, or stage_no in PlayStory, before Reset runs, so the
		// mode-dependent resets see the new selection.
		SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition = Vector2.zero;
		UnSetPlayItem();
		GamePlayWaiting();

		for (int i = 0; i <= Config.BossIndexNo; i++) {
			SingletonMonoBehaviour<GameManager>.Instance.timeScores[i] = 0f;
		}

		WorldManager.SelectStageData(0);
		if (GameMaster.GetGameMode() == GameMode.PlayStory) {
			WorldManager.SelectStageData(SingletonMonoBehaviour<GameManager>.Instance.stage_no);
		}
		Reset();
	}

	//ステージ開始
	public static void StageStart()
	{
		// Enters Play without checking the previous state. The time limit is the selected stage's
		// time, or 6000 seconds in Tutorial.
		IsStartedWorld = true;
		SingletonMonoBehaviour<GameManager>.Instance.gamePlayStatus = GamePlayState.Play;
		if (GameMaster.GetGameMode() == GameMode.Tutorial) {
			SingletonMonoBehaviour<GameManager>.instance.timeScore = 6000f;
		} else {
			SingletonMonoBehaviour<GameManager>.Instance.timeScore = WorldManager.GetStageData().time;
		}
	}

	//ステージクリア
	public static void StageGoal()
	{
		// Acts only from Play, so a second goal or a goal after death is ignored. Time is recorded
		// before the cache is removed, and both happen before the clear delegate runs.
		if (GameManager.IsPlaying()) {
			IsStartedWorld = false;	// タイトル画面から再開できなくする為
			SingletonMonoBehaviour<GameManager>.Instance.gamePlayStatus = GamePlayState.Clear;
			SetTimeScore();
			RemoveStageCache();
			if (SingletonMonoBehaviour<GameManager>.Instance.StageClearDelegate != null) {
				SingletonMonoBehaviour<GameManager>.Instance.StageClearDelegate.Invoke();
			}
		}
	}
	//ステージプレイヤー死亡
	public static void StageDeadPlayer()
	{
		// Moves only from Play to Dead. From any other state it does nothing.
		if (GameManager.IsPlaying()) {
			SingletonMonoBehaviour<GameManager>.Instance.gamePlayStatus = GamePlayState.Dead;
		}
	}
	//プレイヤー排除
	public static void StageRemovePlayer()
	{
		// A removal counts only during Play or Dead, so it cannot take a life twice once the state
		// is Destory or later.
		if (GetGamePlayState() != GamePlayState.Play && GetGamePlayState() != GamePlayState.Dead) {
			return;
		}
		SingletonMonoBehaviour<GameManager>.Instance.gamePlayStatus = GamePlayState.Destory;
		SetTimeScore();
		StageDeadPlayer();
		UnSetPlayItem();
		// Example: with 1 life, lives drops to 0 and WorldGameOver runs. The state was just set to
		// Destory, so the game-over delegate fires. With more lives, the remove delegate fires
		// instead. The failure sound plays only if the player still has HP.
		SingletonMonoBehaviour<GameManager>.Instance.lives--;
		if (SingletonMonoBehaviour<GameManager>.Instance.lives <= 0) {
			if (FindObjectOfType<PlayerControl>().HP > 0) {
				SoundManager.PlaySE("PlayerFailed", 1f, 0f, false);
			}
			WorldGameOver();
		} else {
			if (SingletonMonoBehaviour<GameManager>.Instance.StageRemoveDelegate != null) {
				SingletonMonoBehaviour<GameManager>.Instance.StageRemoveDelegate.Invoke();
			}
		}
	}
	//ゲームオーバー
	public static void WorldGameOver()
	{
		// Runs only from Destory, as StageRemovePlayer sets it, and returns to Wait before the
		// delegate runs.
		if (GetGamePlayState() != GamePlayState.Destory) {
			return;
		}
		GamePlayWaiting();
		if (SingletonMonoBehaviour<GameManager>.Instance.GameOverDelegate != null) {
			SingletonMonoBehaviour<GameManager>.Instance.GameOverDelegate.Invoke();
		}
	}
	/// <summary>
	/// ボス倒す処理
	/// </summary>
	public static void BossCrushing()
	{
		// From Play this goes to Wait, not Clear, and unlike StageGoal it leaves IsStartedWorld as
		// it is. The time is recorded and the cache removed before the delegate runs.
		if (IsPlaying()) {
			GamePlayWaiting();
			SetTimeScore();
			RemoveStageCache();
			if (SingletonMonoBehaviour<GameManager>.Instance.BossCrushDelegate != null) {
				SingletonMonoBehaviour<GameManager>.Instance.BossCrushDelegate.Invoke();
			}
		}
	}

	/// <summary>
	/// ボス倒すまでのWAIT付き処理
	/// </summary>
	public static void BossCrushing(float waitTime)
	{
		// The Play check happens when the wait ends, not when the call is scheduled. If the state
		// changes during the wait, nothing happens.
		CoroutineCommon.CallWaitForSeconds(waitTime, () => BossCrushing());
	}
	/// <summary>
	/// タイムスコアをStage毎に集計
	/// </summary>
	private static void SetTimeScore()
	{
		// Adds elapsed time, which is the stage limit minus the time left. For example, a
		// 300-second stage ending with 212.5 left adds 87.5. The += adds up several attempts at
		// one stage until WorldStart zeroes the slots. PlayTest and WorldTestPlay record nothing.
		switch (GameMaster.GetGameMode()) {
		case GameMode.PlayTest:
		case GameMode.WorldTestPlay:
			break;
		default:
			SingletonMonoBehaviour<GameManager>.Instance.timeScores[WorldManager.GetStageIndex()] += WorldManager.GetStageData().time - GetNewTimeScoreValue();
			break;
		}
	}

	/// <summary>
	/// 時間経過処理
	/// </summary>
	public static void CountDownTime()
	{

		// Must be called once per frame by the game loop. The value is not clamped and can fall
		// below zero; ExchangeTimeScore shows negative values as zero.
		if (!SingletonMonoBehaviour<GameManager>.instance.isChangingPlayer) {
			SingletonMonoBehaviour<GameManager>.Instance.timeScore -= Time.deltaTime;
		}
	}

	/// <summary>
	/// タイムスコア取得
	/// </summary>
	/// <returns>タイムスコア</returns>
	/// <param name="StageNo">指定id.</param>
	public static float GetTimeScoreValue(int StageNo = -1)
	{
		// -1 picks the current stage's slot. Any other value indexes timeScores directly.
		if (StageNo == -1) {
			return SingletonMonoBehaviour<GameManager>.Instance.timeScores[WorldManager.GetStageIndex()];
		} else {
			return SingletonMonoBehaviour<GameManager>.Instance.timeScores[StageNo];
		}
	}
	/// <summary>
	/// タイムスコア取得
	/// </summary>
	/// <returns>タイムスコア</returns>
	public static float GetNewTimeScoreValue()
	{
		return SingletonMonoBehaviour<GameManager>.Instance.timeScore;
	}

	/// <summary>
	/// タイムスコア単位変換
	/// </summary>
	/// <returns>タイムスコア(60で分になるように)</returns>
	/// <param name="timeValue">タイム値.</param>
	/// <param name="ShowUnder">小数点以下を含めるかどうか</param> 
	public static string ExchangeTimeScore(float timeValue = -1, bool ShowUnder = true, string space = " ", float maxTime = 500f)
	{
		// -1 reads the current stage's total, and negative values are shown as zero. Example with
		// 125.5 and space " ": minute 2, second 5, hundredths 50, giving "02 : 05 . 50". Without
		// decimals the result is "02 :05". Minutes are not capped.
		if (timeValue == -1) {
			timeValue = GetTimeScoreValue();
		}
		if (timeValue < 0) {
			timeValue = 0;
		}

		string ret = string.Empty;
		int minute = (int)(timeValue / 60);
		int second = (int)(timeValue % 60);
		int scond2 = (int)(timeValue * 100 % 100);

		if (ShowUnder) {
			ret = minute.ToString("00") + space + ":" + space + second.ToString("00") + space + "." + space + scond2.ToString("00");
		} else {
			ret = minute.ToString("00") + space + ":" + second.ToString("00");
		}
		return ret;
	}

	/// <summary>
	/// ワールドドロップパーツ取得
	/// </summary>
	/// <returns>ドロップパーツ</returns>
	public static List<DropPartsData> WorldDropParts()
	{
		// Flattens the per-stage lists into one new list, keeping stage order and then item order.
		List<DropPartsData> ret = new List<DropPartsData>();
		foreach (List<DropPartsData> stageList in SingletonMonoBehaviour<GameManager>.Instance.dropPartsGetDatas) {
			foreach (DropPartsData data in stageList) {
				ret.Add(data);
			}
		}
		return ret;
	}


	/// <summary>
	/// ステージドロップパーツ取得
	/// </summary>
	/// <returns>ドロップパーツ</returns>
	public static List<DropPartsData> StageDropParts()
	{
		// Returns the stored list itself, not a copy. Reset empties the outer list in the main
		// modes, so each stage's list must be added before this is called.
		return SingletonMonoBehaviour<GameManager>.Instance.dropPartsDatas[WorldManager.GetStageIndex()];
	}
	/// <summary>
	/// 殺した出所つきでキー覚える
	/// </summary>
	public static void KillingEnemy(string partsKey)
	{
		// The key is first passed through Common.GetGameObjectName, so counts are kept under the
		// returned name. The first kill stores 1, and each later kill adds one.
		partsKey = Common.GetGameObjectName(partsKey);
		if (SingletonMonoBehaviour<GameManager>.Instance.killerEnemyDatas.ContainsKey(partsKey)) {
			SingletonMonoBehaviour<GameManager>.Instance.killerEnemyDatas[partsKey]++;
		} else {
			SingletonMonoBehaviour<GameManager>.Instance.killerEnemyDatas.Add(partsKey, 1);
		}
	}
	/// <summary>
	/// 殺した出所つきキー
	/// </summary>
	/// <returns>殺した出所</returns>
	public static Dictionary<string, int> GetKillerEnemyDatas()
	{
		// Returns the live dictionary, so a caller's changes show up here.
		return SingletonMonoBehaviour<GameManager>.Instance.killerEnemyDatas;
	}
	/// <summary>
	/// ギミックシグナル、ギミック状態をクリアする
	/// </summary>
	private static void ClearGimmickStatus()
	{
		GimmickDetailList.Clear();
	}

	/// <summary>
	/// ドロップパーツ取得
	/// </summary>
	/// <returns>ドロップパーツ</returns>
	/// <param name="drop_category">Drop category.</param>
	public static Parts GetDropPartsByDropCategory(string drop_category, int getCoinBox = 0)
	{
		// "0" means no drop. Otherwise the first character is the category and the second a single
		// digit, parsed by int.Parse. For example, "A3" means category A with rarity 3. In
		// PlayEvent, "E2" returns EventDropParts[2] directly.
		if (drop_category == "0") {
			return null;
		}

		string category = drop_category.Substring(0, 1);
		int tohand = int.Parse(drop_category.Substring(1, 1));
		if (GameMaster.GetGameMode() == GameMode.PlayEvent) {
			if (category == "E") {
				return GameMaster.EventDropParts[tohand];
			} else {
				return GetPartsRandom(GetDropPartsListByCategoryRare(category, tohand), getCoinBox);
			}
		} else {
			return GetPartsRandom(GetDropPartsListByCategoryRare(category, tohand), getCoinBox);
		}
	}

	/// <summary>
	/// ドロップパーツリスト取得
	/// </summary>
	/// <returns>ドロップパーツ</returns>
	/// <param name="drop_category">カテゴリ.</param>
	/// <param name="rare">レア度.</param>
	static List<Parts> GetDropPartsListByCategoryRare(string category, int rare) {
		// In PlayEvent, category D matches only the DecoSealPartsKeys list, whatever the rarity.
		// Other categories leave out parts that are already event drops, so they are not picked
		// twice.
		if (GameMaster.GetGameMode() == GameMode.PlayEvent) {
			return SingletonMonoBehaviour<GameManager>.Instance.StagePartsList.FindAll((parts) => {
				if (category == "D") {
					return SingletonMonoBehaviour<GameManager>.Instance.DecoSealPartsKeys.Contains(parts.key);
				} else {
					if (GameMaster.EventDropParts.Contains(parts)) {
						return false;
					}
					return parts.category.Equals(category) && parts.rare.Equals(rare);
				}
			});
		} else {
			return SingletonMonoBehaviour<GameManager>.Instance.StagePartsList.FindAll((parts) => parts.category.Equals(category) && parts.rare.Equals(rare));
		}
	}



	/// <summary>
	/// ランダムで取得されたパーツ
	/// </summary>
	/// <returns>取得パーツ</returns>
	/// <param name="list">パーツリスト.</param>
	/// <param name="getCoinBox">コインBOXかどうか</param>
	public static Parts GetPartsRandom(List<Parts> list, int getCoinBox = 0)
	{
		// An empty pool gives null, except for a coin box (getCoinBox 1), which falls back to part
		// "2" if its master entry allows drops.
		if (list.Count == 0) {
			if (getCoinBox == 1) {
				if (PartsManager.ItemMasterByPartsKey("2").IsDrop) {
					return PartsManager.FindPartsFromCache("2");
				} else {
					return null;
				}
			} else {
				return null;
			}
		}
		// Random.Range with integer arguments excludes the upper bound, so the index is always
		// between 0 and Count-1.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// プレイヤー開始位置取得
	/// </summary>
	/// <returns>プレイヤー開始位置</returns>
	public static Vector3 GetStartPosition()
	{
		Vector3 ret = Vector3.zero;
		// In shadow mode the start is ShadowPosition, with z set to 0.
		if (SingletonMonoBehaviour<GameManager>.Instance.UsingShadow) {
			ret = SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition;
		} else {
			// The stage start is raised by PlayerDefaultPositionYPlus and kept no lower than
			// PlayerDefaultPositionY.
			ret = new Vector3(WorldManager.GetStageData().start_x, WorldManager.GetStageData().start_y + Config.PlayerDefaultPositionYPlus, 0);
			if (ret.y < Config.PlayerDefaultPositionY) {
				ret.y = Config.PlayerDefaultPositionY;
			}
		}
		return ret;
	}
}
