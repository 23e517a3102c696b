/*
 * Achievement list that puts achieved items before unachieved ones, and sorts each group by
 * ascending Order. RefreshGridCollider sizes a box collider over the grid so that dragging
 * anywhere on it scrolls the view.
 */
using System.Linq;
using Jallerio.Remake.UI;
using UnityEngine;

namespace Jallerio.Remake.Profile
{
    public class AchievementScrollView : BaseScrollView<AchievementItem, AchievementItemUi>
    {
        protected override void OnStart()
        {
            base.OnStart();

            // For example, an achieved item with Order 5 comes before an unachieved one with Order
            // 1. Items with the same status and Order compare as 0.
            UiGrid.onCustomSort = (a, b) =>
            {
                var aItem = a.GetComponent<AchievementItemUi>().Item;
                var bItem = b.GetComponent<AchievementItemUi>().Item;

                if (aItem.IsAchieved && !bItem.IsAchieved)
                {
                    return -1;
                }
                if (!aItem.IsAchieved && bItem.IsAchieved)
                {
                    return 1;
                }
                if (aItem.Order < bItem.Order)
                {
                    return -1;
                }
                return aItem.Order > bItem.Order ? 1 : 0;
            };
        }

        /// <summary>
        /// グリッドのコライダーを更新する
        /// </summary>
        public void RefreshGridCollider()
        {
            var uiGrid = GetComponentInChildren<UIGrid>();
            var boxCollider = uiGrid.GetComponent<BoxCollider>();
            if (!boxCollider)
            {
                boxCollider = uiGrid.gameObject.AddComponent<BoxCollider>();
            }
            boxCollider.size = GridUtils.GetGridSize(uiGrid, HasItems.Count);
            // Centres the collider vertically over the rows, measured from the first cell. With
            // size.y 300 and cellHeight 100, the centre y is -100.
            boxCollider.center = new Vector3(0f, (-boxCollider.size.y + uiGrid.cellHeight) / 2f, 1f);
            // Adds the drag forwarder only if the grid lacks one.
            if (!uiGrid.GetComponent<UIDragScrollView>())
            {
                uiGrid.gameObject.AddComponent<UIDragScrollView>();
            }
        }
    }
}
