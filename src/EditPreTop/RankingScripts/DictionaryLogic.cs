/*
 * Builds the item dictionary screen. On Start it wires the close button to play a sound and load
 * the MyPage scene, then starts a coroutine that fills the grid. The coroutine creates an
 * ItemDictionaryScrollUi for each showable item the player owns, skipping category 1. It
 * repositions the grid and yields a frame every ten items, spreading a long list over several
 * frames. At the end it adds a box collider and a drag-scroll component sized for the counted
 * items.
 */
using System.Collections;
using Jallerio.Remake;
using Jallerio.Remake.ItemDictionary;
using UniRx;
using UnityEngine;

namespace Jallerio.Remake.Logic
{
    public partial class DictionaryLogic : MonoBehaviour
    {
        [SerializeField]
        private ItemDictionaryScrollView _dictionaryScrollView;

        [SerializeField]
        private ItemDictionaryScrollUi uiItem;

        [SerializeField]
        private Transform parentGrid;

        public UIButton closeButton;

        private void Start()
        {
            // TakeUntilDestroy ends this subscription when this object is destroyed.
            this.closeButton.onClick.AsObservable().TakeUntilDestroy(this.gameObject).Subscribe(_ => {
                SoundManager.PlaySE("ButtonNegative");

                SceneHelper.LoadScene("MyPage", 0.3f);
            });

            this.StartCoroutine(SetDictionaryData());
        }

        private static void EnableGridDrag(UIGrid grid, int itemCount)
        {
            Vector3 size;
            Vector3 center;
            GetGridColliderSizeAndCenter(itemCount, grid.cellWidth, grid.cellHeight, grid.maxPerLine, out size,
                out center);
            var collider = grid.gameObject.AddComponent<BoxCollider>();
            collider.size = size;
            collider.center = center;
            grid.gameObject.AddComponent<UIDragScrollView>();
        }

        private IEnumerator SetDictionaryData()
        {
            var i = 0;
            var grid = parentGrid.GetComponent<UIGrid>();
            var itemCount = 0;
            foreach (var itemMaster in PartsManager.ShowableItems()) {
                if (itemMaster.CategoryId == 1) {
                    continue;
                }               

                // Items the player does not own return null and get no row, but they still count
                // toward i and itemCount.
                var parts = PartsManager.GetMyParts(itemMaster.PartsKey.ToString());
                if (parts != null) {
                    var item = Instantiate(uiItem, parentGrid);
                    item.Item = new ItemDictionaryItem {
                        PartsKey = parts.partsKey,
                        Description = Localization.Get("Item_Desc_" + parts.partsKey),
                        IsNewItem = parts.isNew,
                        ItemName = Localization.Get("Item_Name_" + parts.partsKey)
                    };
                    item.Initialize();
                }

                // i counts every non-skipped item, so with 25 items the grid is repositioned after
                // items 10 and 20, each time followed by a one-frame pause.
                if (++i % 10 == 0) {
                    grid.Reposition();
                    yield return null;
                }

                // Counts owned and unowned items alike, so the drag collider is sized for every
                // listed item except category 1.
                itemCount++;
            }

            // The final reposition places the rows created after the last multiple of ten.
            grid.Reposition();
            EnableGridDrag(grid, itemCount);
        }
    }
}
