/*
 * Serializable coin shop entry. HasConsumableItem is false only when ConsumableKey is exactly
 * empty; a null key counts as having one.
 */
namespace Jallerio.Remake.Shop
{
    [System.Serializable]
    public class MoneyItem
    {
        public string ConsumableKey;
        public bool IsMovieReward;
        public string SpriteName; // アトラスのアイテム名
        public bool IsRecommended;
        public int DisplayCount;

        public bool HasConsumableItem
        {
            get { return ConsumableKey != string.Empty; }
        }
    }
}
