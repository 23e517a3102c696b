/*
 * Plain data describing one dictionary entry, passed from a list row to the dialog.
 */
namespace Jallerio.Remake.ItemDictionary
{
    public class ItemDictionaryItem
    {
        public string PartsKey;

        public string Moviepath;

        public bool IsNewItem;

        public string ItemName;

        public string Description;
    }
}
