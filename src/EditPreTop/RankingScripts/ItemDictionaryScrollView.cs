/*
 * Scroll view specialised for ItemDictionaryItem data shown in ItemDictionaryScrollUi rows.
 */
using Jallerio.Remake.UI;

namespace Jallerio.Remake.ItemDictionary
{
    public class ItemDictionaryScrollView : BaseScrollView<ItemDictionaryItem, ItemDictionaryScrollUi>
    {
    }
}
