/// <summary>
/// 動画広告の設定（配置ごとの広告ユニット）
/// </summary>
public static class VideoAdConfig
{
    // 配置ごとの広告ユニット ID（AdMob のテスト用リワード広告ユニット）
    const string CandyShopAdUnitId = "candy_shop";
    const string StaminaAdUnitId = "stamina";
    const string KanbanKaburinAdUnitId = "kanban_kaburin";
    const string SpecialStagePurchaseAdUnitId = "special_stage_purchase";
    const string StageStartAdUnitId = "stage_start";
    const string StagePickupAdUnitId = "stage_pickup";
    const string ExtraItemAdUnitId = "extra_item";
    const string GameOverAdUnitId = "game_over";
    const string WorldClearAdUnitId = "world_clear";

    /// <summary>
    /// 配置ごとに読み込みを始めた動画広告を返す（1インスタンスにつき1回表示）
    /// </summary>
    public static class Ads
    {
        // キャンディショップの無料キャンディ
        public static ObservableVideoAd LoadCandyShop() { return new ObservableVideoAd(CandyShopAdUnitId); }

        // スタミナ回復
        public static ObservableVideoAd LoadStamina() { return new ObservableVideoAd(StaminaAdUnitId); }

        // ロビーの看板カブリン
        public static ObservableVideoAd LoadKanbanKaburin() { return new ObservableVideoAd(KanbanKaburinAdUnitId); }

        // スペシャルステージの購入
        public static ObservableVideoAd LoadSpecialStagePurchase() { return new ObservableVideoAd(SpecialStagePurchaseAdUnitId); }

        // ステージ開始
        public static ObservableVideoAd LoadStageStart() { return new ObservableVideoAd(StageStartAdUnitId); }

        // ピックアップステージ
        public static ObservableVideoAd LoadStagePickup() { return new ObservableVideoAd(StagePickupAdUnitId); }

        // エディットの追加アイテム
        public static ObservableVideoAd LoadExtraItem() { return new ObservableVideoAd(ExtraItemAdUnitId); }

        // ゲームオーバー（コンティニュー）
        public static ObservableVideoAd LoadGameOver() { return new ObservableVideoAd(GameOverAdUnitId); }

        // ワールドクリア報酬
        public static ObservableVideoAd LoadWorldClear() { return new ObservableVideoAd(WorldClearAdUnitId); }
    }
}
