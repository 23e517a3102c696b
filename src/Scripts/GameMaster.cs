/*
 * Holds the player's session and saved state as a singleton. The local save record (coins, levels,
 * parts, credentials) sits behind static properties, alongside cached world lists, UI tab
 * selections and event selections. Login fills that record from the server's login reply, writes
 * it to disk as encrypted JSON through SetSaveData, and refreshes the header. SetSaveData also
 * pushes summary values to Firebase Analytics user properties. The coin, stamina, item and
 * stage-slot methods wrap server calls as UniRx observables; on each result they overwrite the
 * local coin count and refresh the header. Most accessors dereference mSaveData, so
 * LoadingSaveData or ProvisionalRegister must run before them.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using LitJson;
using System.IO;
using UniRx;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements IAccessTokenContainer by mapping AccessToken onto the access_token field, and the
/// async methods below pass this instance to every ObservableApis call.
/// </summary>
public class GameMaster : SingletonMonoBehaviour<GameMaster>, IAccessTokenContainer
{
    public static bool IsDebugInvincibleMode = false;

    /// <summary>
    /// When nonzero, the save file and asset bundle master file get debug-specific names built from
    /// the negated value, so for example 2 gives savedata-2.bin and keeps it apart from
    /// savedata.bin.
    /// </summary>
    public static int IsDebugConnectMode = 0;

    public static readonly int[] StageReleaseCoin = new int[] { 0, 10000, 35000, 25000, 50000, 25000, 35000, 50000, 50000, -1 };
    public GameMode gameMode;

    public string fromSceneName;

    [HideInInspector]
    public string version = "1.0.0";

    [HideInInspector]
    public string VersionEN = "1.0.0";

    public static List<Parts> EventDropParts = null;

    public static string SelectedEventID = null;

    public static Dictionary<string, string> SelectedEventData = null;

    public static int SelectedUnitID = -1;

    /// <summary>
    /// Held on this object rather than in the save record, so SetSaveData never writes it to disk;
    /// Login takes it from the server, and StaminaReset and RestoreStaminaAsync set it to
    /// Config.MaxStamina.
    /// </summary>
    [HideInInspector]
    public int Stamina = 6;

    private bool isLogin;

    [HideInInspector]
    public string PlayLogId = string.Empty;

    /// <summary>
    /// RegistedUserData copies this into the save record's name.
    /// </summary>
    [HideInInspector]
    public string CreatorName = string.Empty;

    /// <summary>
    /// Filled from the login response and read or replaced through the IAccessTokenContainer
    /// interface.
    /// </summary>
    public string access_token = string.Empty;

    [HideInInspector]
    public Dictionary<string, object> UserData;

    [HideInInspector]
    public IList GameDetail;

    [HideInInspector]
    public IDictionary GameDetailData;

    [HideInInspector]
    public Dictionary<string, object> ItemList;

    [HideInInspector]
    public Dictionary<string, object> OfficialStageData;

    /// <summary>
    /// Staging value that RegistedUserData moves into the save record's secret_key.
    /// </summary>
    [HideInInspector]
    public string new_secret_key = string.Empty;

    /// <summary>
    /// Staging value that RegistedUserData moves into the save record's udid.
    /// </summary>
    [HideInInspector]
    public string new_udid = string.Empty;

    [HideInInspector]
    public string GameID = string.Empty;

    [HideInInspector]
    public string GameName = string.Empty;

    [HideInInspector]
    public string CreatorID = string.Empty;

    [HideInInspector]
    public string CreatorImageID = string.Empty;

    [HideInInspector]
    public string GoalCount = string.Empty;

    /// <summary>
    /// Parsed from the server's string with DateTime.Parse in Login and compared against
    /// DateTime.Now when the app pauses.
    /// </summary>
    [HideInInspector]
    public System.DateTime StaminaLastRecover;

    [HideInInspector]
    public bool CreatorImage;

    [HideInInspector]
    public bool StageCreateMode;

    [HideInInspector]
    public int SelectStageNo;

    [HideInInspector]
    public int SelectAreaNo;

    [HideInInspector]
    public string checkAndroidIntentPath = string.Empty;

    public bool NewAPI = true;

    /// <summary>
    /// In seconds, as OnApplicationPause shows by subtracting elapsed TotalSeconds from a multiple
    /// of RecoverTimeDefault; StaminaReset restores it to the default.
    /// </summary>
    public int RecoverTime = 1800;

    public const int RecoverTimeDefault = 1800;

    [HideInInspector]
    public bool isOfflineMode = false;

    [HideInInspector]
    public bool isDebugMode = false;

    [HideInInspector]
    public bool isFromEdit;

    public Jallerio.Remake.UI.SlideBanner slideBanner;

    public float GameTimeScale = 1f;

    private SelectLogicTab selectedSelectTab;

    private bool isShowAtFailedWorld = false;

    /// <summary>
    /// Each static property in this group forwards to a field on Instance, so scenes can share
    /// login state and tab selections without holding a reference to this object.
    /// </summary>
    public static bool IsLogin
    {
        get
        {
            return Instance.isLogin;
        }
        set
        {
            Instance.isLogin = value;
        }
    }

    public static SelectLogicTab SelectedSelectTab
    {
        get
        {
            return Instance.selectedSelectTab;
        }
        set
        {
            Instance.selectedSelectTab = value;
        }
    }

    public static bool IsShowAtFailedWorld
    {
        get
        {
            return Instance.isShowAtFailedWorld;
        }
        set
        {
            Instance.isShowAtFailedWorld = value;
        }
    }

    /// <summary>
    /// Five entries that all start at 1; the setter replaces the whole list rather than its
    /// entries.
    /// </summary>
    private List<int> listPageNumbers = new List<int>() { 1, 1, 1, 1, 1 };

    public static List<int> ListPageNumbers
    {
        get
        {
            return Instance.listPageNumbers;
        }
        set
        {
            Instance.listPageNumbers = value;
        }
    }

    private MainLogicTab selectedMainTab;

    public static MainLogicTab SelectedMainTab
    {
        get
        {
            return Instance.selectedMainTab;
        }
        set
        {
            Instance.selectedMainTab = value;
        }
    }
    public bool useAutoTile = true;

    public float BundleVersion = 0.72f;

    public string BundleVersion_EN = "0.9.0";

    public string ShowBundleVersion = "0.9.0";

    private ShopTab selectedShopTab;

    public static ShopTab SelectedShopTab
    {
        get
        {
            return Instance.selectedShopTab;
        }
        set
        {
            Instance.selectedShopTab = value;
        }
    }
    private SaveData mSaveData;

    /// <summary>
    /// These world list caches stay null until a caller assigns them through the static properties
    /// below.
    /// </summary>
    private List<Dictionary<string, string>> worldListNew;

    private List<Dictionary<string, string>> worldListPopular;

    private List<Dictionary<string, string>> worldListFollow;

    private List<Dictionary<string, string>> worldListFavorite;

    private List<Dictionary<string, string>> worldListRandom;

    private List<Dictionary<string, string>> worldListSearchDifficult;

    private List<Dictionary<string, string>> worldListGameId;

    public static List<Dictionary<string, string>> WorldListNew
    {
        get
        {
            return Instance.worldListNew;
        }
        set
        {
            Instance.worldListNew = value;
        }
    }

    public static List<Dictionary<string, string>> WorldListPopular
    {
        get
        {
            return Instance.worldListPopular;
        }
        set
        {
            Instance.worldListPopular = value;
        }
    }

    public static List<Dictionary<string, string>> WorldListFollow
    {
        get
        {
            return Instance.worldListFollow;
        }
        set
        {
            Instance.worldListFollow = value;
        }
    }

    public static List<Dictionary<string, string>> WorldListFavorite
    {
        get
        {
            return Instance.worldListFavorite;
        }
        set
        {
            Instance.worldListFavorite = value;
        }
    }

    public static List<Dictionary<string, string>> WorldListRandom
    {
        get
        {
            return Instance.worldListRandom;
        }
        set
        {
            Instance.worldListRandom = value;
        }
    }

    public static List<Dictionary<string, string>> WorldListSearchDifficult
    {
        get
        {
            return Instance.worldListSearchDifficult;
        }
        set
        {
            Instance.worldListSearchDifficult = value;
        }
    }

    public static List<Dictionary<string, string>> WorldListGameId
    {
        get
        {
            return Instance.worldListGameId;
        }
        set
        {
            Instance.worldListGameId = value;
        }
    }

    public Header header;
    public static Header Header
    {
        get
        {
            return instance.header;
        }
    }
    /// <summary>
    /// The only save-backed accessor that tolerates a missing record, returning 0; its setter still
    /// throws when mSaveData is null.
    /// </summary>
    public long id
    {
        get
        {
            return mSaveData == null ? 0 : mSaveData.id;
        }
        set
        {
            mSaveData.id = value;
        }
    }

    public string user_name
    {
        get
        {
            return mSaveData.name;
        }
        set
        {
            mSaveData.name = value;
        }
    }

    public string term_code
    {
        get
        {
            return mSaveData.term_code;
        }
        set
        {
            mSaveData.term_code = value;
        }
    }

    public string auth_token
    {
        get
        {
            return mSaveData.auth_token;
        }
        set
        {
            mSaveData.auth_token = value;
        }
    }

    /// <summary>
    /// This and the following static properties read and write mSaveData directly, so they throw
    /// when no save record is loaded.
    /// </summary>
    public static bool IsProvisional
    {
        get
        {
            return Instance.mSaveData.isProvisional;
        }
        set
        {
            Instance.mSaveData.isProvisional = value;
        }
    }

    public static int Coin
    {
        get
        {
            return Instance.mSaveData.coin;
        }
        set
        {
            Instance.mSaveData.coin = value;
        }
    }

    public static int Gem
    {
        get
        {
            return Instance.mSaveData.gem;
        }
        set
        {
            Instance.mSaveData.gem = value;
        }
    }

    public static int CoinBox
    {
        get
        {
            return Instance.mSaveData.coin_box;
        }
        set
        {
            Instance.mSaveData.coin_box = value;
        }
    }

    public static int StageLevel
    {
        get
        {
            return Instance.mSaveData.stage_level;
        }
        set
        {
            Instance.mSaveData.stage_level = value;
        }
    }

    public static int BoxLevel
    {
        get
        {
            return Instance.mSaveData.box_level;
        }
        set
        {
            Instance.mSaveData.box_level = value;
        }
    }

    public static int CharacterId
    {
        get
        {
            return Instance.mSaveData.character_id;
        }
        set
        {
            Instance.mSaveData.character_id = value;
        }
    }

    public static List<MyParts> MyPartsDatas
    {
        get
        {
            return Instance.mSaveData.MyPartsDatas;
        }
        set
        {
            Instance.mSaveData.MyPartsDatas = value;
        }
    }

    public static int PlayCount
    {
        get
        {
            return Instance.mSaveData.playCount;
        }
        set
        {
            Instance.mSaveData.playCount = value;
        }
    }

    public static int UploadCount
    {
        get
        {
            return Instance.mSaveData.uploadCount;
        }
        set
        {
            Instance.mSaveData.uploadCount = value;
        }
    }

    public string secret_key
    {
        get
        {
            return mSaveData.secret_key;
        }
        set
        {
            mSaveData.secret_key = value;
        }
    }

    public string udid
    {
        get
        {
            return mSaveData.udid;
        }
        set
        {
            mSaveData.udid = value;
        }
    }

    public string device_id
    {
        get
        {
            return mSaveData.device_id;
        }
        set
        {
            mSaveData.device_id = value;
        }
    }

    string IAccessTokenContainer.AccessToken
    {
        get
        {
            return access_token;
        }
        set
        {
            access_token = value;
        }
    }

    /// <summary>
    /// Refreshes the header every frame once a save record exists and a header is assigned.
    /// </summary>
    void Update()
    {
        if (mSaveData != null && header != null)
        {
            header.ResetStatus();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // アプリ一時停止時
            if (IsLogin && PlayerPrefs.GetInt("KeyPushNotification", 1) == 0)
            {
                // With stamina at zero, this computes the seconds left until full recovery. For
                // example, if MaxStamina were 5 and 600 seconds had passed since the last
                // recovery, the result is 1800 * 5 - 600 = 8400.
                if (Stamina == 0)
                {
                    // 時間
                    System.TimeSpan span = System.DateTime.Now - StaminaLastRecover;//一定数増える時

                    //残り時間
                    //　回復時間(秒)
                    // - 経過した秒数
                    var dispStamina = (float)(RecoverTimeDefault * (Utilities.Nintsuku.Config.MaxStamina - Stamina) - span.TotalSeconds);//残りの時間
                    // The computed time is only written to the log.
                    Debug.Log(dispStamina);
                }
            }
        }
    }

    /// <summary>
    /// A provisional record also counts as registered, because only a null record makes this return
    /// false.
    /// </summary>
    public static bool IsRegistedUser()
    {
        return GetMySaveData() != null;
    }

    public static SaveData GetMySaveData()
    {
        return Instance.mSaveData;
    }

    /// <summary>
    /// ステージの作成上限
    /// </summary>
    public static int CreateStageMaxValue
    {
        get
        {
            // Grows linearly with StageLevel. For example, level 0 with an increase value of 3
            // allows 3 stages, and each BuyStageSlotAsync adds one more increment.
            return (StageLevel + 1) * Utilities.Nintsuku.Config.CreateStageIncreaseValue;
        }
    }

    /// <summary>
    /// パーツボックス所持上限
    /// </summary>
    public static int PartsBoxMaxValue
    {
        get
        {
            // A fixed base plus one increment per box level. For example, a base of 50, an
            // increment of 10 and BoxLevel 2 give 70.
            return Utilities.Nintsuku.Config.PartsBoxInitialMaximumValue + BoxLevel * Utilities.Nintsuku.Config.PartsBoxIncreaseValue;
        }
    }


    /// <summary>
    /// スタミナを回復させる
    /// </summary>
    public static void StaminaReset()
    {
        Instance.Stamina = Utilities.Nintsuku.Config.MaxStamina;
        Instance.RecoverTime = RecoverTimeDefault;
        // Starting the recovery clock now means OnApplicationPause measures elapsed time from this
        // reset.
        Instance.StaminaLastRecover = System.DateTime.Now;
    }

    /// <summary>
    /// ユーザーのログインAPIを叩きます
    /// </summary>
    /// <param name="parent">親オブジェクト</param>
    /// <param name="completion">成功時のコールバック</param>
    public static void Login(MonoBehaviour parent, Utilities.Nintsuku.VoidDelegate completion)
    {
        //ログインパラメータ
        var parameters = new Dictionary<string, string>(){
            {"device_id",string.Empty + Instance.device_id},
            {"secret_key",string.Empty + Instance.secret_key}
        };
        // Sends the device_id and secret_key kept in the save record, each prefixed with
        // string.Empty so a null value goes as an empty string. The callback then copies the reply
        // into the save record and calls completion, so a save record must already be loaded
        // before calling.
        ApiManager.Request(parent, "/users/login", parameters, (response) =>
        {
            // Every field read below uses int.Parse, long.Parse or a cast, so a missing key or
            // non-numeric value throws inside this callback and completion is never called.
            IDictionary dictionary = Json.Deserialize(response.text) as IDictionary;
            Instance.access_token = (string)dictionary["access_token"];
            Instance.UserData = dictionary["user_data"] as Dictionary<string, object>;
            // Concatenating with string.Empty turns the boxed number into text first, so the parse
            // works whatever numeric type the deserializer produced.
            Instance.id = long.Parse(string.Empty + Instance.UserData["user_id"]);
            // An empty "dia" string stores 0 coins instead of letting int.Parse throw.
            if (Instance.UserData["dia"].ToString().Length > 0)
            {
                Coin = int.Parse(string.Empty + Instance.UserData["dia"]);
            }
            else
            {
                Coin = 0;
            }
            CharacterId = int.Parse(string.Empty + Instance.UserData["character_id"]);
            Instance.user_name = (string)string.Empty + Instance.UserData["nickname"];

            // スタミナ取得
            Instance.Stamina = int.Parse(string.Empty + Instance.UserData["stamina"]);
            Instance.StaminaLastRecover = System.DateTime.Parse(string.Empty + Instance.UserData["stamina_last_recover"]);
            StageLevel = int.Parse(string.Empty + Instance.UserData["stage_level"]);
            BoxLevel = int.Parse(string.Empty + Instance.UserData["box_level"]);
            CoinBox = int.Parse(string.Empty + Instance.UserData["coinbox"]);

            // Writes the refreshed record to disk before the header reads it; Stamina and
            // StaminaLastRecover are not part of what gets written.
            SetSaveData();

            // ヘッダーの更新
            Header.ResetStatus();

            // Set only after the save and header refresh succeed, and OnApplicationPause checks
            // this flag.
            IsLogin = true;

            // 成功したら
            if (completion != null)
            {
                completion();
            }

        }, null);
    }

    // 保存場所
    private static string GetBasePath()
    {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// 端末に保存するプロフィール画像のパス
    /// </summary>
    public static string ScreenShotName()
    {
        var basePath = Application.persistentDataPath;
        // CreateDirectory does nothing when the folder already exists, so calling this path helper
        // repeatedly is harmless.
        Directory.CreateDirectory(basePath + "/photos"); // 対象ディレクトリを生成する
        return basePath + "/photos" + "/myphoto.png";
    }

    //プロフィール画像の存在確認
    public static bool ExistsProfileImage()
    {
        // Going through ScreenShotName also creates the photos folder as a side effect of the
        // check.
        var file = new FileInfo(ScreenShotName());
        return file.Exists;
    }

    public static byte[] GetProfileImage()
    {
        // Reads the whole file into memory and throws if it is missing, so callers check
        // ExistsProfileImage first; closing the reader also closes the stream.
        FileStream fs = new FileStream(ScreenShotName(), FileMode.Open);
        BinaryReader bin = new BinaryReader(fs);
        byte[] result = bin.ReadBytes((int)bin.BaseStream.Length);

        bin.Close();

        return result;
    }

    /// <summary>
    /// テクスチャの保存です。
    /// </summary>
    /// <param name="filename">File name.</param>
    /// <param name="texture">Texture.</param>
    public static void SaveTextureImage(string filename, Texture2D texture)
    {
        // Takes a full path and replaces any existing file with the PNG encoding of the texture.
        System.IO.File.WriteAllBytes(filename, texture.EncodeToPNG());
    }

    /// <summary>
    /// テクスチャの読み込みです。
    /// </summary>
    /// <returns>The texture image.</returns>
    /// <param name="filename">File name.</param>
    public static Texture2D LoadTextureImage(string filename)
    {
        // LoadImage resizes the 0x0 texture to the dimensions of the decoded image.
        Texture2D texture = new Texture2D(0, 0);
        texture.LoadImage(LoadBytes(filename));
        return texture;
    }

    public static byte[] LoadBytes(string path)
    {
        // Throws when the file is missing; closing the reader releases the file stream too.
        FileStream fs = new FileStream(path, FileMode.Open);
        BinaryReader bin = new BinaryReader(fs);
        byte[] result = bin.ReadBytes((int)bin.BaseStream.Length);

        bin.Close();

        return result;
    }

    /// <summary>
    /// セーブデータのパス
    /// </summary>
    /// <returns>The save data path.</returns>
    private static string GetSaveDataPath()
    {
        Directory.CreateDirectory(GetBasePath() + "/datas"); // 対象ディレクトリを生成する
        if (IsDebugConnectMode != 0)
        {
            // For example, IsDebugConnectMode 1 gives datas/savedata-1.bin.
            return GetBasePath() + "/datas/savedata" + (IsDebugConnectMode * -1).ToString() + ".bin"; // そのディレクトリ内に対象ファイルのフルパスを作成
        }

        return GetBasePath() + "/datas/savedata.bin"; // そのディレクトリ内に対象ファイルのフルパスを作成
    }

    /// <summary>
    /// セーブデータの保存
    /// </summary>
    public static bool SetSaveData()
    {
        // Serializes the save record to JSON, encrypts it and writes it. Any exception is
        // swallowed and reported only through the false return value.
        bool isSuccess = false;
        try
        {
            var jsonString = JsonMapper.ToJson(GetMySaveData());
            var encodeText = Utilities.Encryption.MyAES.Encrypt(jsonString);
            File.WriteAllText(GetSaveDataPath(), encodeText);
            isSuccess = true;
        }
        catch (Exception)
        {
        }

        // ユーザー属性の設定
        FirebaseAnalytics.SetUserProperty("coin", Coin.ToString());

        // ユーザー属性の設定
        FirebaseAnalytics.SetUserProperty("play_count", PlayCount.ToString());

        // ユーザー属性の設定
        FirebaseAnalytics.SetUserProperty("upload_count", UploadCount.ToString());

        int total_item_count = 0;
        // This loop runs outside the try, so the save record and its MyPartsDatas must be non-null
        // here or the call throws.
        foreach (var myItem in MyPartsDatas)
        {
            // Counts are summed across all parts, so two entries with counts 3 and 2 report 5.
            total_item_count += myItem.count;
        }

        // ユーザー属性の設定
        FirebaseAnalytics.SetUserProperty("total_item_count", total_item_count.ToString());

        return isSuccess;
    }

    /// <summary>
    /// アセットバンドルマスターのパス
    /// </summary>
    /// <returns>アセットバンドルマスターのパス</returns>
    private static string GetAssetBundleMasterPath()
    {
        Directory.CreateDirectory(GetBasePath() + "/datas"); // 対象ディレクトリを生成する

        if (IsDebugConnectMode != 0)
        {
            // The debug name adds a platform suffix: mode 1 on iOS gives assetbundles-1-1.bin, and
            // any other platform gives assetbundles-1-2.bin.
            var platform = Utilities.Nintsuku.Common.GetPlatform() == "ios" ? "-1" : "-2";
            return GetBasePath() + "/datas/assetbundles" + (IsDebugConnectMode * -1).ToString() + platform + ".bin"; // そのディレクトリ内に対象ファイルのフルパスを作成
        }

        return GetBasePath() + "/datas/assetbundles.bin"; // そのディレクトリ内に対象ファイルのフルパスを作成
    }

    /// <summary>
    /// アセットバンドルマスターの保存
    /// </summary>
    public static bool SaveAssetBundleMaster(List<AssetBundleManager.ABMasterData> downloadData = null)
    {
        // Uses the same encrypt-and-write path as SetSaveData; with the default null argument the
        // file holds encrypted JSON null.
        bool isSuccess = false;
        try
        {
            var jsonString = JsonMapper.ToJson(downloadData);
            var encodeText = Utilities.Encryption.MyAES.Encrypt(jsonString);
            File.WriteAllText(GetAssetBundleMasterPath(), encodeText);
            isSuccess = true;
        }
        catch (Exception)
        {
        }

        return isSuccess;
    }

    /// <summary>
    /// Returns null when the file is missing or when reading, decrypting or parsing fails.
    /// </summary>
    public static List<AssetBundleManager.ABMasterData> LoadingAssetBundleMaster()
    {
        var path = GetAssetBundleMasterPath();

        List<AssetBundleManager.ABMasterData> result = null;

        try
        {
            FileInfo fInfo = new FileInfo(path);
            if (fInfo.Exists == true)
            {
                StreamReader sr = new StreamReader(fInfo.OpenRead());
                string fileText = string.Empty;
                while (sr.Peek() != -1)
                {
                    // Reading line by line and appending "\n" normalizes line endings and leaves a
                    // trailing newline before decryption.
                    fileText += sr.ReadLine() + "\n";
                }
                sr.Close();

                var decodeText = Utilities.Encryption.MyAES.Decrypt(fileText);
                result = JsonMapper.ToObject<List<AssetBundleManager.ABMasterData>>(decodeText);
            }
        }
        catch (Exception)
        {
        }

        return result;
    }

    /// <summary>
    /// セーブデータの削除
    /// </summary>
    /// <returns><c>true</c>, if save data was deleted, <c>false</c> otherwise.</returns>
    public static bool DeleteSaveData()
    {
        // Returns true only when a save file existed and was deleted; a missing file returns
        // false.
        bool isSuccess = false;
        try
        {
            FileInfo fInfo = new FileInfo(GetSaveDataPath());
            if (fInfo.Exists == true)
            {
                fInfo.Delete();
                return true;
            }
        }
        catch (Exception)
        {
        }

        return isSuccess;
    }

    /// <summary>
    /// セーブデータの読み込み
    /// </summary>
    public static void LoadingSaveData()
    {
        // Any failure, or a missing file, ends with mSaveData set to null, which replaces whatever
        // record was loaded. IsRegistedUser then reports the player as unregistered.
        var path = GetSaveDataPath();

        SaveData result = null;

        try
        {
            FileInfo fInfo = new FileInfo(path);
            if (fInfo.Exists == true)
            {
                StreamReader sr = new StreamReader(fInfo.OpenRead());
                string fileText = string.Empty;
                while (sr.Peek() != -1)
                {
                    fileText += sr.ReadLine() + "\n";
                }
                sr.Close();

                var decodeText = string.Empty;
                // A plain JSON file that parses as SaveData is used as is; if parsing throws, the
                // text is treated as encrypted and decrypted instead.
                try
                {
                    // 既存の暗号化なしファイルを読み込む
                    var tmpData = JsonMapper.ToObject<SaveData>(fileText);
                    if (tmpData != null && tmpData.GetType() == typeof(SaveData))
                    {
                        decodeText = fileText;
                    }
                }
                catch
                {
                    decodeText = Utilities.Encryption.MyAES.Decrypt(fileText);
                }

                // Parses a second time, on either the plain text or the decrypted text chosen
                // above.
                result = JsonMapper.ToObject<SaveData>(decodeText);
            }
        }
        catch (Exception)
        {
        }

        Instance.mSaveData = result;
    }

    /// <summary>
    /// ゲームモードの設定
    /// </summary>
    /// <param name="mode">ゲームモード</param>
    public static void SetGameMode(GameMode mode)
    {
        Instance.gameMode = mode;
    }

    /// <summary>
    /// ゲームモードの取得
    /// </summary>
    public static GameMode GetGameMode()
    {
        return Instance.gameMode;
    }

    /// <summary>
    /// 仮登録処理
    /// </summary>
    /// <param name="type">操作キャラ</param> 
    public static void ProvisionalRegister(PlayerType type)
    {
        // Replaces any existing record with a fresh provisional one; any PlayerType other than the
        // two cases below leaves CharacterId at its default.
        Instance.mSaveData = new SaveData();
        IsProvisional = true;

        //チュートリアルで使用するキャラの番号を指定
        switch (type)
        {
            case PlayerType.Nindo:
                CharacterId = 33;
                break;
            case PlayerType.Nazuna:
                CharacterId = 34;
                break;
        }

        // Grants the tutorial part and then writes the new record straight to disk.
        PartsManager.AddMyParts("14", 3);

        // 初期値を入れる
        SetSaveData();
    }

    /// <summary>
    /// 新規登録済み処理
    /// </summary>
    public static void RegistedUserData(long ID, string termCode, string authToken, string device_id = "")
    {
        // Moves the staged name, secret key and udid into the save record and clears the
        // provisional flag. GameSetUp then rebuilds the parts list and saves.
        IsProvisional = false;
        Instance.id = ID;
        Instance.term_code = termCode;
        Instance.auth_token = authToken;
        Instance.user_name = Instance.CreatorName;
        Instance.secret_key = Instance.new_secret_key;
        Instance.udid = Instance.new_udid;
        Instance.device_id = device_id;

        // ゲームセットアップ
        GameSetUp();

        Utilities.Nintsuku.Common.SetInit(1);
    }

    /// <summary>
    /// モバイルかどうか
    /// </summary>
    public static bool isMobile()
    {
        // The editor and desktop players return false.
        return (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android);
    }

    /// <summary>
    /// ヘッダーを表示するか
    /// </summary>
    public static void SetHeader(bool s = true)
    {
        // Turns both the Header component and its GameObject on or off together, and does nothing
        // when no header is assigned.
        if (instance.header != null)
        {
            instance.header.enabled = s;
            instance.header.gameObject.SetActive(s);
        }
    }

    // ゲームの初期化
    public static void GameSetUp()
    {
        // Starting from a new list discards any parts granted earlier, including the provisional
        // tutorial part, before the configured initial parts are added.
        Instance.mSaveData.MyPartsDatas = new List<MyParts>();

        foreach (KeyValuePair<string, int> item in Utilities.Nintsuku.Config.InitialPartsList)
        {
            PartsManager.AddMyParts(item.Key, item.Value);
        }

        SetSaveData();
    }

    /// <summary>
    /// クリアした際のゲーム用のリセットを行います。
    /// </summary>
    public static void GameClear()
    {
        // 所持コイン＋＝ゲームで獲得したコイン
        Coin += GameManager.TotalGetCoin();
        // The earned coins are only added locally and saved to disk here; no server call is made.
        SetSaveData();

        Instance.header.ResetStatus();
    }

    /// <summary>
    /// テスト実行中かどうか
    /// </summary>
    /// <returns><c>true</c>, if test mode, <c>false</c> otherwise.</returns>
    public static bool IsTestMode()
    {
        // Counts both test modes as test play.
        return GetGameMode() == GameMode.PlayTest || GetGameMode() == GameMode.WorldTestPlay;
    }

    /// <summary>
    /// デバッグ用にデータをリセット
    /// </summary>
    public static void DebugSaveDataReset()
    {
        ProvisionalRegister(PlayerType.Nindo);
    }

    public static void LogTutorial()
    {
    }

    public static bool CheckNGWorld(string inputText)
    {
        // Loads a comma-separated list from Resources each time this is called and returns true
        // only when no listed word occurs in the input.
        var ngWord = Resources.Load<TextAsset>("Nobo/NGword");

        var ngWordAry = ngWord.text.Split(',');

        // Empty entries are excluded because Contains with an empty string always matches.
        // Matching is a case-sensitive substring test, so with a list "a,,b" the input "cab" fails
        // on "a".
        var result = ngWordAry.Where(x => inputText.Contains(x) && x != string.Empty);

        var ary = result.ToArray();

        return ary.Length == 0;
    }



    public static List<Dictionary<string, object>> achievementData = null;

    public enum Achievement
    {
        WatchVideo = 4,
    }

    public IObservable<Dictionary<string, object>> UpdateAchievement(Achievement achievement, int num)
    {
        // Sends the enum's numeric value as the achievement id.
        return ObservableApis.UpdateAchievement(this, (int)achievement, num);
    }

    public IObservable<ObservableApis.AddCoinsResult> AddCoinsAsync(int paidCoins, int freeCoins)
    {
        // After the server adds the coins, the total added is reported to achievement 5. An
        // ApiErrorException from that report still passes the coin result on, while other errors
        // propagate.
        return ObservableApis.AddCoins(this, paidCoins, freeCoins).ContinueWith(result =>
            ObservableApis.UpdateAchievement(this, 5, paidCoins + freeCoins)
                .Select(_ => result)
                .Catch<ObservableApis.AddCoinsResult, ApiErrorException>(_ => Observable.Return(result)))
            .Do(result =>
                {
                    // Takes the server's paid plus free total as the new balance instead of adding
                    // locally; the balance is not written to disk here.
                    Coin = result.PaidCoins + result.FreeCoins;
                    header.ResetStatus();
                });
    }

    public IObservable<ObservableApis.AddCoinsResult> AddPaidCoinsAsync(int paidCoins)
    {
        return AddCoinsAsync(paidCoins, 0);
    }

    public IObservable<ObservableApis.AddCoinsResult> AddFreeCoinsAsync(int freeCoins)
    {
        return AddCoinsAsync(0, freeCoins);
    }

    public IObservable<ObservableApis.ConsumeCoinsResult> ConsumeCoinsAsync(int coins, string reason)
    {
        return ObservableApis.ConsumeCoins(this, coins, reason)
            .Do(result =>
                {
                    // The local balance becomes the server's remaining paid plus free coins after
                    // consumption.
                    Coin = result.PaidCoins + result.FreeCoins;
                    header.ResetStatus();
                });
    }

    public IObservable<ObservableApis.RestoreStaminaResult> RestoreStaminaAsync(int coinsToConsume)
    {
        return ObservableApis.RestoreStamina(this, coinsToConsume)
            .Do(result =>
                {
                    // Fills stamina locally without touching StaminaLastRecover or saving to disk.
                    Stamina = Utilities.Nintsuku.Config.MaxStamina;
                    Coin = result.PaidCoins + result.FreeCoins;
                    header.ResetStatus();
                });
    }

    public IObservable<ObservableApis.BuyItemResult> BuyItemAsync(int itemId)
    {
        return ObservableApis.BuyItem(this, itemId)
            .Do(result =>
                {
                    foreach (var item in result.AddItem()) {
                        // Applies each part and count returned by the server to the local parts
                        // list.
                        PartsManager.SetMyParts(item.PartsKey, item.Count);
                    }
                    var coins = result.Coins();
                    int? newCoin = coins.PaidCoins + coins.FreeCoins;
                    if (newCoin != null) {
                        Coin = newCoin.Value;
                    }
                    // Unlike the coin-only methods, this persists the save so the bought parts
                    // survive a restart.
                    SetSaveData();
                    header.ResetStatus();
                });
    }

    public IObservable<ObservableApis.CoinsNode> BuyStageSlotAsync()
    {
        return ObservableApis.BuyStageSlot(this)
            .Do(result => {
                int? newCoin = result.PaidCoins + result.FreeCoins;
                if (newCoin != null) {
                    Coin = newCoin.Value;
                }

                // ステージ所持上限の増加
                ++StageLevel;

                SetSaveData();

                header.ResetStatus();
            });
    }
}
