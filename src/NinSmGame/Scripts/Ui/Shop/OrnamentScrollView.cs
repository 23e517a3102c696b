/*
 * Fills the decoration shop list from the item masters, clearing it first so repeated Prepare
 * calls do not duplicate rows; only masters marked for the decoration shop with a positive coin
 * cost are added, each priced in coins.
 */
using Jallerio.Remake.UI;

namespace Jallerio.Remake.Shop {
    public class OrnamentScrollView : BaseScrollView<OrnamentItem, OrnamentItemUi> {
        protected override void Prepare() {
            List.Clear();
            foreach (var itemMaster in PartsManager.ItemMasters.Values) {
                if (itemMaster.AvailableInDecorationShop && itemMaster.CostCoin > 0) {
                    this.Add(new OrnamentItem {
                        PartsId = itemMaster.PartsKey,
                        DisplayName = PartUtils.GetName(itemMaster.PartsKey, itemMaster.CategoryId),
                        Currency = OrnamentItemCurrency.Coin,
                        Price = itemMaster.CostCoin
                    });
                }
            }
        }
    }
}
