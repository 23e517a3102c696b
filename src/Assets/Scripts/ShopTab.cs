/// <summary>
/// ショップのタブ (GameMaster.SelectedShopTab)
/// </summary>
public enum ShopTab
{
}
