namespace Jallerio.Remake.Shop
{
    /// <summary>
    /// 飾りアイテムの購入通貨
    /// </summary>
    public enum OrnamentItemCurrency
    {
        Coin,
        Candy,
    }
}
