/// <summary>
/// ステージデータの定数
/// </summary>
public static class StageConst
{
    // 何も置かれていないマス
    public const string EMPTY_KEY = "0";
}
