/*
 * Shows one new-stage choice as a list row and reacts to its click. Initialize fills the labels
 * from Item, so Item must be set first. OnClick sends the player to the shop's ornament lineup
 * when the item is locked, and otherwise passes the item to ClickEvent.
 */
using Jallerio.Remake.Shop;
using UnityEngine;

namespace Jallerio.Remake.EditPreTop
{
    [SerializeField]
    public class NewStageItemUi : MonoBehaviour, IHasItem<NewStageItem>
    {
        public delegate void ClickDelegate(NewStageItem item);

        [SerializeField]
        private UILabel _heightLabel;

        [SerializeField]
        private UILabel _lengthLabel;

        [SerializeField]
        private UISprite _iconSprite;

        [SerializeField]
        private UILabel _buttonLabel;

        /// <summary>
        /// The empty default lets OnClick call ClickEvent even when no listener was assigned.
        /// </summary>
        public ClickDelegate ClickEvent = delegate { };

        public NewStageItem Item { get; set; }

        public void Initialize()
        {
            _heightLabel.text = Item.Height.ToString();

            _lengthLabel.text = Item.Length.ToString();

            // A locked item shows the unlock text because clicking it leads to the shop, not into
            // the stage.
            _buttonLabel.text = (Item.IsLocked) ? Localization.Get("Unlock") : Localization.Get("Enter");
        }

        public void OnClick()
        {
            if (Item.IsLocked) {
                SoundManager.PlaySE("ButtonPositive");
                ShopLogic.DefaultShopLineupEnum = ShopLogic.ShopLineupEnum.Ornament;
                FindObjectOfType<MainLogic>().myLoadLevel("Shop", 0.3f, null, null);
            } else {
                ClickEvent(Item);
            }
        }
    }
}
