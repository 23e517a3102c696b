/// <summary>
/// パーツのキー・カテゴリの定数
/// </summary>
public static class OrangeConst
{
    public const string COIN_KEY = "8";

    public const string COINBOX_KEY = "2";

    public const string PARTS_CATEGORY_ENEMY = "2";

    public const string PARTS_CATEGORY_BACKGROUND = "4";
}
