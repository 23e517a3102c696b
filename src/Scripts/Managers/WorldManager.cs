using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 遊ぶワールド・ステージと、自分のステージ（セーブデータ）の管理
/// </summary>
public class WorldManager : SingletonMonoBehaviour<WorldManager>
{
    // 標準エリアの大きさ（マス）。右端 9 列はゴール用。決め値
    private const int BaseStageWidth = 100;
    private const int BaseStageHeight = 15;

    // 地面の段数
    private const int GroundRows = 2;

    private const string GroundKey = "1";

    /// <summary>
    /// エリアごとのステージの横幅（添字はエリア番号 - 1）
    /// </summary>
    public static readonly int[] StageWidth = CreateStageSizes(true);

    /// <summary>
    /// エリアごとのステージの高さ（添字はエリア番号 - 1）
    /// </summary>
    public static readonly int[] StageHeight = CreateStageSizes(false);

    /// <summary>
    /// テストプレイでクリアしたステージをワールドに入れるか
    /// </summary>
    public static bool IsWorldSetClearedStage = false;

    private static WorldData worldData;
    private static StageData stageData;
    private static int stageIndex;

    private static int[] CreateStageSizes(bool horizontal)
    {
        var sizes = new int[Utilities.Nintsuku.Config.BossAreaTypeNo];
        for (int i = 0; i < sizes.Length; i++)
        {
            var size = new StageSize(i + 1);
            sizes[i] = horizontal
                ? Mathf.RoundToInt(BaseStageWidth * size.Horizontal)
                : Mathf.RoundToInt(BaseStageHeight * size.Vertical);
        }
        return sizes;
    }

    private static int AreaIndex(int area)
    {
        return Mathf.Clamp(area, 1, StageWidth.Length) - 1;
    }

    #region ワールド

    public static void SetWorldData(WorldData data)
    {
        worldData = data;
    }

    public static WorldData GetWorldData()
    {
        return worldData;
    }

    public static string GetWorldName()
    {
        return worldData == null ? string.Empty : worldData.name;
    }

    /// <summary>
    /// 自分の新しいワールドを作る
    /// </summary>
    public static void CreateNewWorld()
    {
        worldData = new WorldData();
        worldData.user_id = GameMaster.Instance.id.ToString();
        worldData.user_name = GameMaster.Instance.user_name;
    }

    #endregion

    #region 遊ぶステージ

    /// <summary>
    /// ワールドの index 番目のステージを選ぶ
    /// </summary>
    public static void SelectStageData(int index)
    {
        stageIndex = index;
        stageData = worldData != null && index >= 0 && index < worldData.StageDatas.Count ? worldData.StageDatas[index] : null;
    }

    /// <summary>
    /// 自分のステージの index 番目を選ぶ
    /// </summary>
    public static void SelectMyStageData(int index)
    {
        var myStages = GetMyStageDatas();
        stageIndex = index;
        stageData = index >= 0 && index < myStages.Count ? myStages[index] : null;
    }

    /// <summary>
    /// 自分のステージの index 番目をテストプレイでクリア済みにして保存する
    /// </summary>
    public static void SetCleared(int index)
    {
        var myStages = GetMyStageDatas();
        if (index >= 0 && index < myStages.Count)
        {
            myStages[index].cleared = 1;
            GameMaster.SetSaveData();
        }
    }

    public static StageData GetStageData()
    {
        return stageData;
    }

    public static int GetStageIndex()
    {
        return stageIndex;
    }

    public static string GetStageName()
    {
        return stageData == null ? string.Empty : stageData.name;
    }

    public static bool HasNextStage()
    {
        return worldData != null && stageIndex + 1 < worldData.StageDatas.Count;
    }

    public static void StageNext()
    {
        SelectStageData(stageIndex + 1);
    }

    public static bool IsBossStage()
    {
        return stageData != null && stageData.is_boss == 1;
    }

    /// <summary>
    /// 天井のあるエリアか
    /// </summary>
    public static bool isCeilingStage(int area)
    {
        return new StageSize(area).HasCeiling;
    }

    #endregion

    #region 自分のステージ

    public static List<StageData> GetMyStageDatas()
    {
        var saveData = GameMaster.GetMySaveData();
        if (saveData == null)
        {
            return new List<StageData>();
        }
        if (saveData.MyStageDatas == null)
        {
            saveData.MyStageDatas = new List<StageData>();
        }
        return saveData.MyStageDatas;
    }

    /// <summary>
    /// 新しいステージを作って選ぶ（SaveMyStage で保存する）
    /// </summary>
    public static void CreateNewStage()
    {
        stageData = new StageData();
        stageIndex = -1;
    }

    /// <summary>
    /// 選んでいるステージを自分のステージに保存する。name が空なら名前はそのまま
    /// </summary>
    public static void SaveMyStage(string data, string bgData, int time, string name, bool isNew)
    {
        if (stageData == null)
        {
            CreateNewStage();
            isNew = true;
        }

        // 中身が変わったらクリアし直し
        if (stageData.data != data || stageData.bg_data != bgData)
        {
            stageData.cleared = 0;
        }
        stageData.data = data;
        stageData.bg_data = bgData;
        stageData.time = time;
        if (!string.IsNullOrEmpty(name))
        {
            stageData.name = name;
        }

        var gameManager = SingletonMonoBehaviour<GameManager>.Instance;
        if (gameManager != null)
        {
            stageData.start_x = gameManager.editStartPos.x;
            stageData.start_y = gameManager.editStartPos.y;
        }

        var now = Now();
        var myStages = GetMyStageDatas();
        if (isNew || !myStages.Contains(stageData))
        {
            stageData.created = now;
            myStages.Add(stageData);
            stageIndex = myStages.Count - 1;
            GameMaster.Instance.SelectStageNo = stageIndex;
        }
        stageData.updated = now;

        GameMaster.SetSaveData();
    }

    public static bool DeleteStage(int index)
    {
        var myStages = GetMyStageDatas();
        if (index < 0 || index >= myStages.Count)
        {
            return false;
        }
        if (myStages[index] == stageData)
        {
            stageData = null;
        }
        myStages.RemoveAt(index);
        return GameMaster.SetSaveData();
    }

    public static bool CopyStage(int index)
    {
        var myStages = GetMyStageDatas();
        if (index < 0 || index >= myStages.Count)
        {
            return false;
        }
        return CopyStage(myStages[index]);
    }

    /// <summary>
    /// ステージの写しを自分のステージに加える
    /// </summary>
    public static bool CopyStage(StageData source)
    {
        if (source == null || GameMaster.GetMySaveData() == null)
        {
            return false;
        }
        var copy = source.Copy();
        copy.created = copy.updated = Now();
        GetMyStageDatas().Add(copy);
        return GameMaster.SetSaveData();
    }

    // 保存日時（ステージの見分けにも使うのでミリ秒まで）
    private static string Now()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
    }

    /// <summary>
    /// 選んでいるステージの情報（コイン、コインボックス、敵の数、コスト）
    /// </summary>
    public static void SetStageInfo(UILabel coinLabel, UILabel coinBoxLabel, UILabel enemyLabel, UILabel costLabel)
    {
        if (stageData == null)
        {
            return;
        }
        coinLabel.text = PartsManager.GetCoinCount(stageData.data).ToString("#,0");
        coinBoxLabel.text = PartsManager.GetCoinBoxCount(stageData.data).ToString("#,0");
        enemyLabel.text = PartsManager.GetEnemyCount(stageData.data).ToString("#,0");
        costLabel.text = PartsManager.GetTotalCost(stageData.data, stageData.bg_data).ToString("#,0");
    }

    /// <summary>
    /// エリアの空のステージ。layer 1 = ステージ（下 2 段が地面）、2 = 背景
    /// </summary>
    public string GetDefaultStage(int area, int layer = 1)
    {
        int width = StageWidth[AreaIndex(area)];
        int height = StageHeight[AreaIndex(area)];
        var result = new StringBuilder();
        for (int y = 0; y < height; y++)
        {
            var key = layer == 1 && y >= height - GroundRows ? GroundKey : StageConst.EMPTY_KEY;
            for (int x = 0; x < width; x++)
            {
                if (x > 0)
                {
                    result.Append(",");
                }
                result.Append(key);
            }
            result.Append("\n");
        }
        return result.ToString();
    }

    #endregion

    #region フォロー

    /// <summary>
    /// ユーザーをフォロー（follow = false ならフォロー解除）する
    /// </summary>
    public static void UserFollow(MonoBehaviour parent, bool follow, UIButton button, string userId, Utilities.Jallerio.VoidDelegate onSuccess, string userName, Utilities.Jallerio.StringDelegate onError = null)
    {
        var param = new Dictionary<string, string>();
        param.Add("access_token", string.Empty + GameMaster.Instance.access_token);
        param.Add("follow_user_id", string.Empty + userId);
        param.Add("follow", follow ? "1" : "0");

        ApiManager.Request(parent, "/users/follow", param, response =>
        {
            var json = (System.Collections.IDictionary)Json.Deserialize(response.text);
            GameMaster.Instance.access_token = (string)json["access_token"];

            if (button != null)
            {
                button.isEnabled = !follow;
            }
            if (follow)
            {
                DefaultDialog.ShowNotification(Localization.Get("Log_Follow_Done").Replace("%%USERNAME%%", string.Empty + userName));
            }
            if (onSuccess != null)
            {
                onSuccess();
            }
        }, onError);
    }

    /// <summary>
    /// フォローボタン（オレンジ地）の表示
    /// </summary>
    public static void SetFollowButtonOrange(bool isFollow, UIButton button)
    {
        SetFollowButton(isFollow, button, new Color(1f, 0.55f, 0f));
    }

    /// <summary>
    /// フォローボタン（白地）の表示
    /// </summary>
    public static void SetFollowButtonWhite(bool isFollow, UIButton button)
    {
        SetFollowButton(isFollow, button, Color.white);
    }

    private static void SetFollowButton(bool isFollow, UIButton button, Color color)
    {
        if (button == null)
        {
            return;
        }
        var label = button.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = Localization.Get(isFollow ? "follow_3" : "game_clear_result_screen_13", true);
        }
        button.defaultColor = isFollow ? Color.gray : color;
        button.isEnabled = !isFollow;
    }

    #endregion
}
