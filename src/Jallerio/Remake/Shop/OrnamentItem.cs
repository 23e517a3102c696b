/*
 * Serializable ornament entry for the shop: parts ID, name, currency and price.
 */
namespace Jallerio.Remake.Shop
{
    [System.Serializable]
    public class OrnamentItem
    {
        public int PartsId;
        public string DisplayName;
        public OrnamentItemCurrency Currency;
        public int Price;
    }
}
