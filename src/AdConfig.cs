/// <summary>
/// インタースティシャル広告の設定（配置ごとの広告ユニットと表示頻度）
/// </summary>
public static class AdConfig
{
    /// <summary>
    /// シーン切り替え時のインタースティシャル広告
    /// </summary>
    public static class Interstitial
    {
        // 配置ごとの広告ユニット ID（AdMob のテスト用インタースティシャル広告ユニット）
        const string EditEndAdUnitId = "edit_end";
        const string WorldUploadAdUnitId = "world_upload";
        const string GameClearAdUnitId = "game_clear";

        // ステージエディット終了
        public static InterstitialAdConfig EditEnd()
        {
            return new InterstitialAdConfig(EditEndAdUnitId, "interstitial_editend_count", RemoteConfig.Interstitial.EditEndFrequency());
        }

        // ワールド投稿
        public static InterstitialAdConfig WorldUpload()
        {
            return new InterstitialAdConfig(WorldUploadAdUnitId, "interstitial_worldupload_count", RemoteConfig.Interstitial.WorldUploadFrequency());
        }

        // ユーザーステージのクリア
        public static InterstitialAdConfig GameClear()
        {
            return new InterstitialAdConfig(GameClearAdUnitId, "interstitial_gameclear_count", RemoteConfig.Interstitial.GameClearFrequency());
        }
    }
}
