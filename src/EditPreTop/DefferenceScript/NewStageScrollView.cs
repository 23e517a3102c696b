/*
 * Scroll view specialised for NewStageItem data shown in NewStageItemUi rows.
 */
using Jallerio.Remake.UI;

namespace Jallerio.Remake.EditPreTop
{
    public class NewStageScrollView : BaseScrollView<NewStageItem, NewStageItemUi>
    {
    }
}
