/// <summary>
/// ガチャの種類
/// </summary>
public enum GachaType
{
    Coin_1,
    Coin_11,
    Gem_1,
}
