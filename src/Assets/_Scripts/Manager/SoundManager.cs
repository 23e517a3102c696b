/*
 * Plays and controls background music, one-shot and looping sound effects, and voices, using a
 * pool of AudioSource components that Awake creates on one persistent object. Loading gathers
 * clips into name-keyed dictionaries, first from Resources folders and then, on a full load, from
 * sound asset bundles that replace same-named clips. Callers pass logical names that bgmList and
 * seList translate to clip names, while voices and loop SEs are looked up by clip name directly.
 * Awake must run before Loading, and most Play methods log and return until the clip is loaded. A
 * BGM change fades out through Update, which then starts the pending track, and volume settings
 * live in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Utilities.Jallerio;
using UnityEngine;

/// <summary>
/// 音管理
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager> {
	#region

	// 重複SE最大サイズ
	private const int MaxDupliateSESize    = 6;
	/// <summary>
	/// At most six pooled SE sources, and at most three voice sources, may play the same clip name
	/// at once. A request past the limit plays nothing.
	/// </summary>
	private const int MaxDupliateVoiceSize = 3;

	// PlayerPrefsキー
	private const string KeyBGM   = "SoundVolume_BGM";
	/// <summary>
	/// PlayerPrefs keys for the saved volumes. Renaming one makes an earlier saved value
	/// unreadable, so the default below is used instead.
	/// </summary>
	private const string KeySE    = "SoundVolume_SE";
	private const string KeyVoice = "soundVolume_VOICE";

	// PlyaerPrefsデフォルト値
	private const float DefaultBGMVolume   = 0.5f;
	/// <summary>
	/// Volumes used when PlayerPrefs has no saved value. For example, on first launch BGM starts at
	/// 0.5.
	/// </summary>
	private const float DefaultSEVolume    = 0.8f;
	private const float DefaultVoiceVolume = 0.8f;

	#endregion

	#region パス

	/// <summary>
	/// DefaultLoading reads every AudioClip from these Resources folders. Loop SEs have no folder
	/// here and come only from asset bundles.
	/// </summary>
	private const string BGM_PATH   = "Audio/BGM";     // BGMパス
	private const string SE_PATH    = "Audio/SE";      // SEパス
	private const string VOICE_PATH = "Audio/VOICE";   // VOICEパス

	// フェードスピード
	public const float BGM_FADE_SPEED_RATE_HIGH = 0.9f;
	/// <summary>
	/// Each rate is the volume removed per second in Update. From volume 0.5, HIGH (0.9) reaches
	/// silence in about 0.56 s and LOW (0.3) in about 1.67 s.
	/// </summary>
	public const float BGM_FADE_SPEED_RATE_LOW  = 0.3f;

	#endregion

	#region 変数

	/// <summary>
	/// Logical bgmList key to start once the running fade reaches silence; empty means the fade
	/// just stops the music. PlayBGM sets it, and it survives a later FadeOutBGM call, so that fade
	/// still ends in the pending track.
	/// </summary>
	private string _nextBGMName;
	private string _nextSEName;
	private bool   _isFadeOut;

	/// <summary>
	/// Awake assigns the first AudioSource on the object to BGM, the second to the loop SE, and the
	/// rest to the SE pool. Voices get their own separately added sources.
	/// </summary>
	private AudioSource       _bgmSource;
	private List<AudioSource> _seSourceList;
	private List<AudioSource> _voiceSourceList;

	private AudioSource       _loopSeSource;
	/// <summary>
	/// Awake adds SE_SOURCE_NUM + 2 sources, so with none attached beforehand ten remain for the SE
	/// pool after the BGM and loop-SE slots. It adds VoiceSourceNumber + 2, twelve sources,
	/// straight to the voice pool.
	/// </summary>
	private const  int        SE_SOURCE_NUM = 10;      // SE同時エンドポイント数
	private const  int        VoiceSourceNumber = 10;  // Voice同時エンドポイント数
	/// <summary>
	/// FadeOutBGM overwrites this rate before each fade.
	/// </summary>
	private float _bgmFadeSpeedRate = BGM_FADE_SPEED_RATE_HIGH;

	#region Dictionary

	/// <summary>
	/// Maps the names passed to PlayBGM and PlayStageBGM onto clip names. Several keys share a
	/// clip, such as Play, StageSearch and Prepare, so switching between them while that clip plays
	/// neither fades nor restarts it.
	/// </summary>
	public Dictionary<string, string> bgmList = new Dictionary<string, string>()
	{
		{ "Main",                 "main" },
		{ "IPL",                  "bgm_out_001" },
		{ "Home",                 "bgm_out_002" },
		{ "Menu",                 "bgm_out_002" },
		{ "Shop",                 "bgm_out_004" },
		{ "GachaTop",             "bgm_out_005" },
		{ "Gacha",                "bgm_out_006" },
		{ "Play",                 "bgm_out_007" },
		{ "Result",               "bgm_out_009" },
		{ "StageSearch",          "bgm_out_007" },
		{ "Prepare",              "bgm_out_007" },
		{ "Edit",                 "bgm_edit_001" },

		{ "CommonStage",          "bgm_in_001" },

		{ "Stage1",               "bgm_stage_001" },
		{ "Stage2",               "bgm_stage_002" },
		{ "Stage3",               "bgm_stage_003" },
		{ "Stage4",               "bgm_stage_004" },
		{ "Stage5",               "bgm_stage_005" },
		{ "Stage6",               "bgm_stage_006" },
		{ "Stage7",               "bgm_stage_007" },
		{ "Stage8",               "bgm_stage_008" },
		{ "Stage9",               "bgm_stage_009" },
		{ "Stage10",              "bgm_stage_010" },

		{ "Boss",                 "boss" },
		{ "ED",                   "ending" },

	};

	/// <summary>
	/// Maps the names used by PlaySE, CountedSameSounds, StopSE and StopLoopSE(string) to SE clip
	/// names. Keys must be unique, because the initializer calls Add and a repeated key throws when
	/// the manager is created. Values may repeat: Close and CloseWindow share a clip, so stopping
	/// or counting one also matches the other.
	/// </summary>
	public Dictionary<string, string> seList = new Dictionary<string, string>()
	{
		{ "Close",              "se_common_006" },


		{ "EnemyJump",           "se_enemy003_01" },           //敵がジャンプ
		{ "EnemyAttack001",      "se_enemy009_01" },           //クワガタリン（迫ってくる）
		{ "EnemyAttack002",      "se_enemy011_01" },           //ハハコリン（飛び出してくる）
		{ "EnemyAttack003",      "se_enemy012_01" },           //サニーリン（回る）
		{ "EnemyAttack003_2",    "se_enemy012_02" },            //サニーリン（ブーン時）
		{ "EnemySleeping001",    "se_enemy013_01" },           //ラットリン（睡眠時）
		{ "EnemyAwake001",       "se_enemy013_02" },           //ラットリン（覚醒時）
		{ "EnemyAttack004",      "se_enemy016_01" },           //ヒノリン（飛ばしてくる）
		{ "EnemyAttack005",      "se_enemy017_01" },           //シモリン（凍らせてくる）
		{ "EnemyAttack006",      "se_enemy019_01" },           //ゴチンリン（転がってくる）
		{ "EnemyAttack007",      "se_enemy020_01" },           //アフロリンU（アフロで近づく）
		{ "EnemyAttack008",      "se_enemy023_01" },           //ヨ-ソリン（タイマーで時間停止）
		{ "EnemyAttack009",      "se_enemy024_01" },           //ハデリン（痺れさせてくる）
		{ "EnemyAttack010",      "se_enemy025_01" },           //ウサンリン（幻覚見せてくる）
		{ "EnemyAttack011",      "se_enemy026_01" },           //サンジョーリン
		{ "EnemyAttack012",      "se_enemy027_01" },           //ウィンリン
		{ "EnemyAttack013",      "se_enemy034_01" },           //アナゴリン
		{ "EnemyAttack013_2",    "se_enemy034_02" },            //アナゴリン（地中に入る）
		{ "EnemyAttack013_3",    "se_enemy034_03" },            //アナゴリン（フォーディング地中に入る）
		{ "EnemyAttack014",      "se_enemy035_01" },            //コガネリン
		{ "EnemyAttack014_2",    "se_enemy035_02" },            //コガネリン（地中隠れる）
		{ "EnemyAttack014_3",    "se_enemy035_03" },            //コガネリン（地中から）

		{ "Gimmick001",          "se_gim001_01" },             //落下石急降下
		{ "Gimmick002",          "se_gim001_01" },             //落下石移動
		{ "Gimmick022",          "se_gim022_01" },             //スイッチ作動
		{ "Gimmick033",          "se_gim033_01" },             //トランポリン
		{ "Gimmick036",          "se_gim036_01" },             //コンベヤ
		{ "Gimmick037",          "se_gim037_01" },             //噴水台座作動
		{ "Gimmick039",          "se_gim039_01" },             //ハートポイント
		{ "Gimmick040",          "se_gim040_01" },             //レバー作動
		{ "Gimmick041",          "se_gim041_01" },             //バネ作動（スイッチ稼働音に調整）
		{ "Gimmick049",          "se_gim049_01" },             //岩
		{ "Gimmick055",          "se_gim055_01" },             //タイマー作動
		{ "Gimmick063",          "se_gim063_01" },             //カエンリン吐き出し
		{ "Gimmick071",          "se_gim071_01" },             //ドア作動開く
		{ "Gimmick071_2",        "se_gim071_02" },             //ドア作動閉じる
		{ "Gimmick072",          "se_gim072_01" },             //コンベヤスイッチ
		{ "Gimmick084",          "se_gim039_01" },             //スター
		{ "Gimmick096",          "se_gim096_01" }, //ナゴリンオルゴール


		{ "PlayerDamage",        "se_player_002" },    //プレイヤー
		{ "PlayerFailed",        "se_player_003" },
		{ "PlayerJump",          "se_player_004" },
		{ "PlayerChange",        "se_player_005" },
		{ "PlayerAttack",        "se_player_006" },
		{ "PlayerStamp",         "se_player_007" },

		{ "PlaceItem",           "se_edit_001" },
		{ "SelectItem",          "se_edit_002" },
		{ "DeleteItem",          "se_edit_003" },
		{ "ResetEdit",          "se_edit_004" },


		{ "ButtonPositive",       "se_edit_001" },
		{ "ButtonNegative",       "se_common_003" },

		{ "Error",                "se_common_004" },
		{ "Popup",                "se_common_005" },
		{ "CloseWindow",          "se_common_006" },


		{ "TitleCall",           "se_orna049_01" },
		{ "Voice",               "se_orna015_01"},
		{ "Jingle",              "se_gim100_01" },
		{ "Goal",                 "se_goal_001" },

		{ "Gacha",              "bgm_out_006" },

		{ "GachaResult",        "se_lottery_004" },

		{ "Sort",               "se_sort_001" },
		{ "Purchase",           "se_shop_purchase_002" },
		{ "StageCopy",          "se_edit_002" },
		{ "StageDelete",        "se_edit_004" },//StageDeleteボタン
		{ "StageAdd",           "se_stargecontroll_004" },//StageAddボタン
		{ "WorldClear002",      "se_clearresult_002" },
		{ "WorldClear003",      "se_clearresult_003" },
		{ "WorldClear004",      "se_clearresult_004" },
		{ "WorldClear005",      "se_clearresult_004" },
		{ "WorldClear006",      "se_clearresult_004" },
		{ "WorldClear007",      "se_clearresult_007" },
		{ "WorldClear008",      "se_orna032_01" },
		{ "WorldClear009",      "se_orna041_01" },
		{ "WorldClear010",      "se_clearresult_010" },

		//デコレーションを置いた時の音
		//AudioDecolationにて再生
		{ "DecoSign",                   "se_orna005_01" },
		{ "DecoThreeKaburins",          "se_orna015_01" },
		{ "DecoOkerin",                 "se_orna016_01" },
		{ "DecoOkerinWave",             "water_fall" },
		{ "DecoOperin",                 "se_orna017_01" },
		{ "DecoRockrin",                "se_enemy011_01" },
		{ "DecoSwordFight",             "se_orna019_01" },
		{ "DecoTyranorin",              "se_orna020_01" },
		{ "DecoHikikomorin",            "se_orna022_01" },
		{ "DecoWarprin",                "se_orna023_01" },
		{ "DecoHanabirin",              "se_orna024_01" },
		{ "DecoHeart",                  "se_orna025_01" },
		{ "DecoStar",                   "se_orna025_01" },
		{ "DecoFlowers",                "se_orna025_01" },
		{ "DecoLamp",                   "se_orna028_01" },
		{ "DecoWhirlwind",              "se_orna029_01" },
		{ "DecoCorrect",                "se_orna028_01" },
		{ "DecoIncorrect",              "se_orna031_01" },
		{ "DecoHandclap",               "se_orna032_01" },
		{ "DecoCracker",                "se_orna033_01" },
		{ "DecoFirework",               "se_orna034_01" },
		{ "DecoGreatFirework",          "se_orna034_01" },
		{ "DecoNoteC",                  "se_orna041_01" },
		{ "DecoNoteD",                  "se_orna042_01" },
		{ "DecoNoteE",                  "se_orna043_01" },
		{ "DecoNoteF",                  "se_orna044_01" },
		{ "DecoNoteG",                  "se_orna045_01" },
		{ "DecoNoteA",                  "se_orna046_01" },
		{ "DecoNoteB",                  "se_orna047_01" },
		{ "DecoNoteC8va",               "se_orna048_01" },
		{ "DecoKaburinVoiceA",          "se_orna049_01" },
		{ "DecoKaburinVoiceB",          "se_orna050_01" },
		{ "DecoAkurin",                 "se_swipe" }
	};

	#endregion

	#endregion

	#region Unity経由の処理

	/// <summary>
	/// Awakeメソッド
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Keeps the pooled sources and the loaded clip tables alive across scene loads.
		DontDestroyOnLoad(this.gameObject);

		gameObject.AddComponent<AudioListener>();

		// AudioSourceをInspectorから空にしたオブジェクトにAudioSource(SE)を生成
		for (int i = 0; i < SE_SOURCE_NUM + 2; i++)
		{
			gameObject.AddComponent<AudioSource>();
		}

		// GetComponents returns every AudioSource on the object, including any attached
		// beforehand. Index order decides each source's role below.
		var audioSources = GetComponents<AudioSource>();

		_seSourceList    = new List<AudioSource>();
		_voiceSourceList = new List<AudioSource>();

		for (int i = 0; i < audioSources.Length; i++)
		{
			audioSources[i].playOnAwake = false;

			if (i == 0)
			{
				//BGM用に最初のAudioSourceはループを有効化し取得しておく
				audioSources[i].loop = true;
				_bgmSource           = audioSources[i];
				// BGM and SE sources start at the saved volumes; VolumeBGM and VolumeSE later
				// overwrite them.
				_bgmSource.volume    = PlayerPrefs.GetFloat(KeyBGM, DefaultBGMVolume);
			}
			else if (i == 1)
			{
				//ループSE用に2番目のAudioSourceはループを有効化し取得しておく
				audioSources[i].loop = true;
				_loopSeSource        = audioSources[i];
				_loopSeSource.volume = PlayerPrefs.GetFloat(KeySE, DefaultSEVolume);
			}
			else
			{
				//SE用に3番目以降のAudioSourceを取得しておく
				_seSourceList.Add(audioSources[i]);
				audioSources[i].volume = PlayerPrefs.GetFloat(KeySE, DefaultSEVolume);
			}
		}

		// Voice sources are added after the snapshot above, so they never take the BGM or SE
		// roles.
		for (var i = 0; i < VoiceSourceNumber + 2; i++)
		{
			var audioSource = gameObject.AddComponent<AudioSource>();
			_voiceSourceList.Add(audioSource);
			audioSource.volume = PlayerPrefs.GetFloat(KeyVoice, DefaultVoiceVolume);
		}

		// The clip tables exist only after Awake, so Loading and the Play methods rely on it
		// having run. The tables stay empty until Loading fills them.
		_bgmDic     = new Dictionary<string, AudioClip>();
		_seDic      = new Dictionary<string, AudioClip>();
		_voiceDic   = new Dictionary<string, AudioClip>();
		_loopSeDic  = new Dictionary<string, AudioClip>();
	}

	/// <summary>
	/// Clip tables keyed by AudioClip.name. BGM, SE and voice are filled from Resources and asset
	/// bundles; the loop SE table is filled only from asset bundles.
	/// </summary>
	private Dictionary<string, AudioClip> _bgmDic;
	private Dictionary<string, AudioClip> _seDic;
	private Dictionary<string, AudioClip> _voiceDic;
	private Dictionary<string, AudioClip> _loopSeDic;

	private void DefaultLoading()
	{
		// The foreach casts each loaded object to AudioClip. A clip whose name is already stored
		// replaces the old entry, so repeated calls simply refresh the tables.
		object[] list = Resources.LoadAll(BGM_PATH);
		foreach (AudioClip clip in list)
		{
			_bgmDic[clip.name] = clip;
		}

		object[] seList = Resources.LoadAll(SE_PATH);
		foreach (AudioClip clip in seList)
		{
			_seDic[clip.name] = clip;
		}

		object[] voiceList = Resources.LoadAll(VOICE_PATH);
		foreach (AudioClip clip in voiceList)
		{
			_voiceDic[clip.name] = clip;
		}
	}

	private bool isFullLoading = false;

	/// <summary>
	/// With isFull, loads Resources clips, then starts LaodingSound to add asset bundle clips and
	/// calls Completion when it ends. Without isFull, reloads only Resources clips and calls
	/// Completion at once, leaving the flag unset so a later full load still runs.
	/// </summary>
	public static void Loading(bool isFull = true, VoidDelegate Completion = null)
	{
#pragma warning disable 618
		if (isFull)
		{
			if (!Instance.isFullLoading)
			{
				// The flag is set before the coroutine finishes. A second full call made during
				// loading therefore runs its Completion at once, before the bundle clips are
				// present.
				Instance.isFullLoading = true;
				Instance.DefaultLoading();
				Instance.StartCoroutine(Instance.LaodingSound(() =>
					{
						if (Completion != null)
						{
							Completion();
						}
					}
				));
			}
			else if (Completion != null)
			{
				Completion();
			}
		}
		else
		{
			Instance.DefaultLoading();
			if (Completion != null)
			{
				Completion();
			}
		}
#pragma warning restore 618        

	}

	/// <summary>
	/// Picks the table a sound bundle subtype fills. Any other subtype returns null, which
	/// LaodingSound treats as nothing to load.
	/// </summary>
	private static Dictionary<string, AudioClip> AudioClipDic(AssetBundleManager.ABMasterData.SubType subType)
	{
		switch (subType)
		{
			case AssetBundleManager.ABMasterData.SubType.Sound_BGM:
				return Instance._bgmDic;
			case AssetBundleManager.ABMasterData.SubType.Sound_SE:
				return Instance._seDic;
			case AssetBundleManager.ABMasterData.SubType.Sound_LoopSE:
				return Instance._loopSeDic;
			case AssetBundleManager.ABMasterData.SubType.Sound_VOICE:
				return Instance._voiceDic;
		}
		return null;
	}

	/// <summary>
	/// Shows a loading dialog, then loads the sound bundles from the master list one at a time,
	/// waiting frame by frame for each load callback. Bundles load after DefaultLoading, so a
	/// bundle clip with a Resources clip's name replaces it. The dialog closes and Completion runs
	/// also when the list is null or empty.
	/// </summary>
	private IEnumerator LaodingSound(VoidDelegate Completion = null)
	{
		DefaultDialog dialog = DefaultDialog.Instantiate(DialogStyle.Loading);
		dialog.Show();
		List<AssetBundleManager.ABMasterData> downloadedData = GameMaster.LoadingAssetBundleMaster();
		if (downloadedData != null && downloadedData.Count > 0)
		{
			foreach (AssetBundleManager.ABMasterData master in downloadedData)
			{
				if (master.type == AssetBundleManager.ABMasterData.Type.Sound)
				{
					Dictionary <string, AudioClip> dic = AudioClipDic(master.subType);
					// Starts true for subtypes with no table, so the wait below is skipped;
					// otherwise only the load callback sets it.
					bool doNext = dic == null;
					if (dic != null)
					{
						AssetBundleManager.Load(master, (AssetBundle assetBundle) =>
						{
							UnityEngine.Object[] objArray = assetBundle.LoadAllAssets(typeof(AudioClip));
							foreach (AudioClip clip in objArray)
							{
								dic[clip.name] = clip;
							}
							doNext = true;
						});
					}
					while (!doNext)
					{
						yield return null;
					}
				}
			}
		}
		yield return null;
		dialog.Dismiss();
		if (Completion != null)
		{
			Completion();
		}
	}


	/// <summary>
	/// SEを鳴らすメソッド(※Unityの仕様上、SE重複時SEが鳴らない時があります)
	/// </summary>
	/// <param name="seName">再生するSE名</param>
	/// <param name="volume">ボリューム</param>
	/// <param name="delay">鳴らすまでのディレイ時間</param>
	/// <param name="isLoop">ループ再生するか</param>
	public static void PlaySE(string seName, float volume = 1f, float delay = 0f, bool isLoop = false)
	{
		// The subscription is discarded, so this play cannot be cancelled and its completion is
		// not observed.
		PlaySEAsync(seName, volume, delay, isLoop).Subscribe();
	}

	/// <summary>
	/// Returns a cold observable: nothing is looked up or played until it is subscribed, and each
	/// subscription plays the SE again. It completes after the clip's length, or at once if the
	/// name is unknown, the limit is reached or no source is free.
	/// </summary>
	public static IObservable<Unit> PlaySEAsync(string seName, float volume = 1f, float delay = 0f, bool loop = false)
	{
		return new PlaySEObservable(Instance, seName, volume, delay, loop);
	}

	private class PlaySEObservable : IObservable<Unit>
	{
		private readonly SoundManager soundManager;
		private readonly string       seName;
		private readonly float        volume;
		private readonly float        delay;
		private readonly bool         loop;

		public PlaySEObservable(SoundManager soundManager, string seName, float volume, float delay, bool loop)
		{
			this.soundManager = soundManager;
			this.seName       = seName;
			this.volume       = volume;
			this.delay        = delay;
			this.loop         = loop;
		}

		/// <summary>
		/// Resolves the logical name through seList, then checks the clip table. Each failure logs,
		/// completes the observer and returns an empty disposable. A found clip is played by
		/// PlaySECoroutine, whose completion reaches the observer.
		/// </summary>
		public IDisposable Subscribe(IObserver<Unit> observer)
		{
			if (!soundManager.seList.ContainsKey(seName))
			{
				Debug.Log(seName + "という名前のSEがありません");
				observer.OnCompleted();
				return Disposable.Empty;
			}

			string nextSEName = soundManager.seList[seName];
			if (soundManager != null && soundManager._seDic != null)
			{
				if (!soundManager._seDic.ContainsKey(nextSEName))
				{
					Debug.Log(nextSEName + "という名前のSEがありません");
					observer.OnCompleted();
					return Disposable.Empty;
				}

				return Observable.FromCoroutine(() => PlaySECoroutine(nextSEName, delay))
				                 .Subscribe(observer);
			}

			observer.OnCompleted();
			return Disposable.Empty;
		}

		/// <summary>
		/// 空いているAudioSourceで指定したSEを再生する
		/// </summary>
		/// <param name="seName"></param>
		/// <param name="delay"></param>
		/// <returns></returns>
		private IEnumerator PlaySECoroutine(string seName, float delay)
		{
			// Here seName is the clip name already resolved by Subscribe, and it shadows the
			// field.
			if (delay != 0f)
			{
				yield return new WaitForSeconds(delay);
			}

			// 再生個数判定付き
			int playCount = 0;
			// Counts pooled sources already playing this clip. With six playing, a seventh
			// overlapping request plays nothing and completes at once.
			var clip = soundManager._seDic[seName].name;
			//同じSEが鳴っている数
			foreach (var audioSource in soundManager._seSourceList)
			{
				if (audioSource.isPlaying)
				{
					if (audioSource.clip.name == clip)
					{
						playCount++;
						continue;
					}
				}
			}
			if (playCount < MaxDupliateSESize)
			{
				AudioClip c = null;
				//全てのSEが鳴っていない連結先を探す
				foreach (var audioSource in soundManager._seSourceList)
				{
					if (!audioSource.isPlaying)
					{
						c                  = soundManager._seDic[seName];
						audioSource.clip   = c;
						// The per-call volume is scaled by the saved SE volume: volume 0.5 with a
						// saved 0.8 plays at 0.4. Setting VolumeSE later overwrites this on every
						// pooled source.
						audioSource.volume = volume * VolumeSE;
						audioSource.loop   = loop;
						audioSource.Play();
						break;
					}
				}
				// c stays null when all ten sources were busy, and then no wait happens.
				if (c)
				{
					// Waiting the clip length lets the observable complete when a one-shot ends. A
					// looping play completes after one pass while the sound continues.
					yield return new WaitForSeconds(c.length);
				}
			}
		}
	}

	/// <summary>
	/// SEの両数をカウントするメソッド。
	/// </summary>
	/// <param name="soundName">取得するSEの名前</param>
	/// <returns>現在同じSEを鳴らしている個数</returns>
	public static int CountedSameSounds(string soundName)
	{
		// Matches the same way as PlaySECoroutine, counting sources that play the clip soundName
		// maps to. An unknown soundName throws KeyNotFoundException, and names that share a clip
		// are counted together.
		int ret = 0;
		string cliptName = SoundManager.Instance.seList[soundName];
		//同じSEが鳴っているAudioSourceをカウント
		foreach (AudioSource _audioSource in SoundManager.Instance._seSourceList)
		{
			if (_audioSource.isPlaying)
			{
				if (_audioSource.clip.name == cliptName)
				{
					ret++;
					continue;
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// 再生中のSEを停止するメソッド
	/// </summary>
	public static void AllStopSE()
	{
		// Only the pooled SE sources are stopped; the loop SE source is left to StopLoopSE().
		foreach (AudioSource _audioSource in SoundManager.Instance._seSourceList)
		{
			if (_audioSource.isPlaying)
			{
				_audioSource.Stop();
			}
		}
	}

	public static void StopSE(string name)
	{
		// Only the first pooled source playing the mapped clip is stopped, so three overlapping
		// copies need three calls. An unknown name throws KeyNotFoundException.
		foreach (AudioSource _audioSource in SoundManager.Instance._seSourceList)
		{
			if (_audioSource.isPlaying)
			{
				if (_audioSource.clip.name == SoundManager.Instance.seList[name])
				{
					_audioSource.Stop();
					break;
				}
			}
		}
	}

	#region PlayVoice

	/// <summary>
	/// 指定したVoiceを再生する
	/// </summary>
	/// <param name="voiceName"></param>
	/// <param name="delay"></param>
	public static void PlayVoice(string voiceName, float delay = 0)
	{
		// voiceName is a clip name with no mapping table. Before Awake, or for a missing clip,
		// nothing plays.
		if (Instance != null && Instance._voiceDic != null)
		{
			if (!Instance._voiceDic.ContainsKey(voiceName))
			{
				Debug.Log(voiceName + "という名前のボイスがありません");
				return;
			}
			Instance.StartCoroutine(Instance.DelayPlayVoice(voiceName, delay));
		}
	}

	private IEnumerator DelayPlayVoice(string nextName, float delay)
	{
		yield return new WaitForSeconds(delay);
		// After the delay, counts voice sources playing the same clip. Below three, the clip plays
		// on the first idle voice source, and nothing plays if all are busy. No volume is set
		// here, so voices use the level last set by Awake or VolumeVoice.
		int playCount = 0;
		string name = _voiceDic[nextName].name;

		foreach (AudioSource voice in _voiceSourceList)
		{
			if (voice.isPlaying)
			{
				if (voice.clip.name == name)
				{
					playCount++;
					continue;
				}
			}
		}
		if (playCount < MaxDupliateVoiceSize)
		{
			//全てのVoiceが鳴っていない連結先を探す
			foreach (AudioSource voice in _voiceSourceList)
			{
				if (!voice.isPlaying)
				{
					voice.clip = _voiceDic[nextName];
					voice.Play();
					break;
				}
			}
		}
		yield return null;
	}

	#endregion

	public static void AllStopVoice()
	{
		foreach (AudioSource _audioSource in SoundManager.Instance._voiceSourceList)
		{
			if (_audioSource.isPlaying)
			{
				_audioSource.Stop();
			}
		}
	}
	/// <summary>
	/// ループSEの再生を開始するメソッド
	/// </summary>
	/// <param name="loopSEName"></param>
	public static void PlayLoopSE(string loopSEName)
	{
		// loopSEName is a clip name in the loop SE table, which only asset bundles fill. Until a
		// full Loading has loaded such a bundle, every call logs and returns.
		if (!Instance._loopSeDic.ContainsKey(loopSEName))
		{
			Debug.Log(loopSEName + "という名前のLoopSEがありません");
			return;
		}
		// Pitch is set before the checks, so it also changes a clip that keeps playing. The clip
		// named here gets pitch 3 and every other clip gets 1.
		Instance._loopSeSource.pitch = ("se_syukei" == loopSEName) ? 3 : 1;
		// The clip restarts only when the source is idle or holds a different clip. Requesting the
		// clip already playing leaves it running uninterrupted.
		if (!Instance._loopSeSource.isPlaying)
		{
			Instance._loopSeSource.clip = Instance._loopSeDic[loopSEName];
			Instance._loopSeSource.Play();
		}
		else if (Instance._loopSeSource.clip.name != loopSEName)
		{
			Instance._loopSeSource.clip = Instance._loopSeDic[loopSEName];
			Instance._loopSeSource.Play();
		}
	}

	/// <summary>
	/// ループSEの再生を終了するメソッド
	/// </summary>
	public static void StopLoopSE()
	{
		if (Instance._loopSeSource != null)
		{
			Instance._loopSeSource.Stop();
		}
	}

	public static void StopLoopSE(string seName)
	{
		// This overload searches the pooled SE sources through seList. It stops a loop started
		// with PlaySE and isLoop true, not one started by PlayLoopSE, and only the first match is
		// stopped.
		string clipName = SoundManager.Instance.seList[seName];
		foreach (AudioSource _audioSource in SoundManager.Instance._seSourceList)
		{
			if (_audioSource.isPlaying)
			{
				if (_audioSource.clip.name == clipName)
				{
					_audioSource.Stop();
					break;
				}
			}
		}
	}
	/// <summary>
	/// BGMを鳴らすメソッド
	/// </summary>
	/// <param name="bgmName">再生するBGM名</param>
	public static void PlayBGM(string bgmName, float fadeSpeedRate = 0.9f)
	{
		if (!Instance.bgmList.ContainsKey(bgmName))
		{
			Debug.Log(bgmName + "という名前のBGMがありません");
			return;
		}

		var nextBGMName = Instance.bgmList[bgmName];

		if (Instance._bgmDic != null)
		{
			if (!Instance._bgmDic.ContainsKey(nextBGMName))
			{
				Debug.Log(nextBGMName + "という名前のBGMがありません");
				return;
			}

			// On an idle source, the clip starts at once at the current source volume and any
			// pending track is cleared. If a different clip is playing, the name is stored and a
			// fade starts. If the same clip is playing, nothing restarts.
			if (!Instance._bgmSource.isPlaying)
			{
				Instance._nextBGMName      = string.Empty;
				Instance._bgmSource.clip   = Instance._bgmDic[nextBGMName];
				Instance._bgmSource.Play();
			}
			else if (Instance._bgmSource.clip.name != nextBGMName)
			{
				// The logical key is stored, not the clip name, because Update passes it back
				// through PlayBGM. Calling again mid-fade replaces the pending key and the rate
				// while the volume keeps falling from its current level.
				Instance._nextBGMName = bgmName;
				FadeOutBGM(fadeSpeedRate);
			}

			// Pitch is reset on every successful call, undoing ChangeTempo even when the same clip
			// keeps playing.
			Instance._bgmSource.pitch = 1f;
		}

	}

	public static void PlayStageBGM(string bgmName, float fadeSpeedRate = 0.9f)
	{
		// Plays at once without a fade. It cancels any fade and pending track, restores the saved
		// volume and loads the clip from the Audio/STAGE Resources folder, bypassing the BGM
		// table. An unknown key throws KeyNotFoundException.
		var nextBGMName = Instance.bgmList[bgmName];
		Instance._nextBGMName     = string.Empty;
		Instance._isFadeOut       = false;
		Instance._bgmSource.volume = VolumeBGM;
		Instance._bgmSource.clip  = Resources.Load<AudioClip>("Audio/STAGE/" + nextBGMName);
		Instance._bgmSource.Play();
		Instance._bgmSource.pitch = 1f;
	}

	/// <summary>
	/// 再生中のBGMを停止するメソッド
	/// </summary>
	public static void StopBGM()
	{
		Instance._bgmSource.Stop();
	}

	public static void FadeOutBGM(float fadeSpeedRate = BGM_FADE_SPEED_RATE_LOW)
	{
		// Only sets state; Update lowers the volume over the following frames.
		Instance._bgmFadeSpeedRate = fadeSpeedRate;
		Instance._isFadeOut        = true;
	}

	private void Update()
	{
		if (!_isFadeOut) return;

		// The fade is linear and scaled by frame time, so its length does not depend on frame
		// rate.
		_bgmSource.volume -= Time.deltaTime * _bgmFadeSpeedRate;

		if (_bgmSource.volume <= 0.0f)
		{
			_bgmSource.Stop();
			// The stopped source returns to the saved volume, so the next track starts at the
			// user's setting.
			_bgmSource.volume = PlayerPrefs.GetFloat(KeyBGM, DefaultBGMVolume);
			_isFadeOut        = false;
			if (!string.IsNullOrEmpty(_nextBGMName))
			{
				// The source is already stopped, so PlayBGM takes its idle branch, starts the
				// track immediately and clears _nextBGMName. The HIGH rate passed here is not used
				// by that branch.
				PlayBGM(_nextBGMName, BGM_FADE_SPEED_RATE_HIGH);
			}
		}
	}

	public void ChangeTempo(float ChangeTempo)
	{
		// PlayBGM and PlayStageBGM set pitch back to 1.
		_bgmSource.pitch = ChangeTempo;
	}

	/// <summary>
	/// BGMボリューム
	/// </summary>
	public static float VolumeBGM
	{
		get
		{
			// Reads the saved setting, not the live source volume, which differs during a fade.
			return PlayerPrefs.GetFloat(KeyBGM, DefaultBGMVolume);
		}
		set
		{
			// Setting it mid-fade sets the level the fade continues from.
			Instance._bgmSource.volume = value;
			PlayerPrefs.SetFloat(KeyBGM, value);
		}
	}

	/// <summary>
	/// SEボリューム
	/// </summary>
	public static float VolumeSE
	{
		get
		{
			return PlayerPrefs.GetFloat(KeySE, DefaultSEVolume);
		}
		set
		{
			// Every pooled source and the loop SE source take the plain value. This replaces the
			// per-play scaling PlaySE applied to sounds still playing.
			foreach (var audioSource in Instance._seSourceList)
			{
				audioSource.volume = value;
			}

			Instance._loopSeSource.volume = value;

			PlayerPrefs.SetFloat(KeySE, value);
		}
	}

	/// <summary>
	/// ボイスボリューム
	/// </summary>
	public static float VolumeVoice
	{
		get
		{
			return PlayerPrefs.GetFloat(KeyVoice, DefaultVoiceVolume);
		}
		set
		{
			// Applies to every voice source, playing or idle, and is stored in PlayerPrefs.
			foreach (var audioSource in Instance._voiceSourceList)
			{
				audioSource.volume = value;
			}

			PlayerPrefs.SetFloat(KeyVoice, value);
		}
	}

	#endregion
}
