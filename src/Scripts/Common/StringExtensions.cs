/// <summary>
/// 文字列の置き換え・ログ用の整形
/// </summary>
public static class StringExtensions
{
    private const int MaxLogLength = 2000;

    /// <summary>
    /// ローカライズ文言の %%COIN%% を枚数に置き換える
    /// </summary>
    public static string ReplaceCoin(this string text, int coin)
    {
        return text.Replace("%%COIN%%", coin.ToString("#,0"));
    }

    /// <summary>
    /// ローカライズ文言の %%GEM%% を個数に置き換える
    /// </summary>
    public static string ReplaceGem(this string text, int gem)
    {
        return text.Replace("%%GEM%%", gem.ToString("#,0"));
    }

    /// <summary>
    /// ローカライズ文言の %%COUNT%% をアイテムの個数に置き換える
    /// </summary>
    public static string ReplaceItem(this string text, int count)
    {
        return text.Replace("%%COUNT%%", count.ToString("D"));
    }

    /// <summary>
    /// ログに出せる形にする (null は空、長すぎる文字列は切り詰める)
    /// </summary>
    public static string CheckLog(this string text)
    {
        if (text == null)
        {
            return string.Empty;
        }
        if (text.Length > MaxLogLength)
        {
            return text.Substring(0, MaxLogLength) + "...(" + text.Length + ")";
        }
        return text;
    }
}
