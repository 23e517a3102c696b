using Utilities.Nintsuku;

/// <summary>
/// 静的ファイル（お知らせ、規約、ヘルプ、バナーなど）のアドレス。接続先の設定に置かれたもの
/// </summary>
public static class S3Urls
{
    /// <summary>
    /// 静的ファイルの置き場所
    /// </summary>
    public static string GetBucket()
    {
        return Common.GetHttpProtocol() + Common.GetHostaddress() + "/files";
    }

    /// <summary>
    /// お知らせ（stamp はキャッシュよけ）
    /// </summary>
    public static string NewsJsonUrl(string stamp)
    {
        return GetBucket() + "/news.json?" + stamp;
    }

    /// <summary>
    /// 利用規約
    /// </summary>
    public static string TermUrl()
    {
        return GetBucket() + "/term.html";
    }

    /// <summary>
    /// ヘルプ（page が空なら目次）
    /// </summary>
    public static string HelpUrl(string page)
    {
        return GetBucket() + "/help/" + (string.IsNullOrEmpty(page) ? "index.html" : page);
    }

    public static string GetBannerURL(string bannerId)
    {
        return GetBucket() + "/banners/" + bannerId + ".png";
    }

    /// <summary>
    /// ガチャのピックアップ
    /// </summary>
    public static string GachaPickupUrl()
    {
        return GetBucket() + "/gacha/pickup.html";
    }

    /// <summary>
    /// ガチャの提供割合
    /// </summary>
    public static string GachaProbabilityUrl()
    {
        return GetBucket() + "/gacha/probability.html";
    }
}
