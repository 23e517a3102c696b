using System.Collections.Generic;

namespace Utilities.Nintsuku
{
    /// <summary>
    /// ゲーム全体の設定値（Utilities.Jallerio.Config からも同じ値を参照する）
    /// </summary>
    public class Config
    {
        protected Config()
        {
        }

        // スタミナ上限（GameMaster.Stamina の初期値と同じ）
        public const int MaxStamina = 6;

        // ワールドのステージ数（GameManager.coins などの配列長）
        public const int MaxStageCount = 5;

        // ボスステージの番号（ワールドの最後、通常ステージは StageLevelUtils.StagesPerWorld 個）
        public const int BossIndexNo = 4;

        // ボス用エリア番号（購入できる 10 エリアの次）
        public const int BossAreaTypeNo = 11;

        // エリアの最大番号
        public const int UnlockAreaMaxNo = 10;

        // プレイヤーの初期位置（ボスステージの開始位置 3.0f と同じ）
        public const float PlayerDefaultPositionX = 3f;
        public const float PlayerDefaultPositionY = 3f;

        // 足元をブロックの上に合わせる高さ（ブロック半分）
        public const float PlayerDefaultPositionYPlus = 0.5f;

        // ステージに置ける数の上限（コインボックスは GameManager.CoinBoxPer の長さ、他は決め値）
        public const int StageEnemyMaxCount = 30;
        public const int StageCoinMaxCount = 100;
        public const int StageCoinBoxMaxCount = 10;

        // ステージ枠の増加数（StageLevelUtils.StagesPerWorld と同じ）
        public const int CreateStageIncreaseValue = 4;

        // パーツボックスの上限（決め値）
        public const int PartsBoxInitialMaximumValue = 50;
        public const int PartsBoxIncreaseValue = 10;

        /// <summary>
        /// 登録時に渡すパーツ（チュートリアルで渡すパーツと同じ）
        /// </summary>
        public static readonly Dictionary<string, int> InitialPartsList = new Dictionary<string, int>()
        {
            { "14", 3 },
        };

        // 引き継ぎコード入力回数・次回入力可能日時の PlayerPrefs キー
        public const string TakeoverCodeInputTimes = "TakeoverCodeInputTimes";
        public const string TakeoverCodeInputNextDateTime = "TakeoverCodeInputNextDateTime";

        /// <summary>
        /// 開発用サーバー（接続先の設定と同じ）
        /// </summary>
        public static string HostaddressDevelopmentJA
        {
            get { return Common.GetHostaddress(); }
        }

        /// <summary>
        /// クレジット画面
        /// </summary>
        public static string WebURLCredit
        {
            get { return S3Urls.GetBucket() + "/credit.html"; }
        }

        /// <summary>
        /// 日本語で遊んでいるか
        /// </summary>
        public static bool IsLocalJapane
        {
            get { return LanguageConfig.CurrentLanguage == LanguageConfig.Japanese; }
        }
    }
}
