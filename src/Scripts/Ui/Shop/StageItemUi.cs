/*
 * Shows one stage area in the shop with one of four action buttons. Setting Item shows only the
 * video or the coin button, depending on VideoReward, and ShowSelectButton later swaps in the
 * select button. Initialize fills the name, background and sizes. OnClickEvent forwards the row's
 * GameObject to MainLogic, or to ShopLogic when no MainLogic exists.
 */
using Jallerio.Remake.Shop.Item;
using UnityEngine;

namespace Jallerio.Remake.Shop {
    public class StageItemUi : MonoBehaviour, IHasItem<StageItem> {
        public UIButton selectButton;
        public UIButton coinButton;
        public UIButton videoButton;
        public GameObject purchasedButton;
		
        public UISprite _backgroundImage;
        public UILabel _lengthLabel;
        public UILabel _heightLabel;

        public UILabel priceLabel;

        private StageItem item;

        public StageItem Item {
            get => item;
            // The select and purchased buttons are always hidden here; the select button appears
            // only through ShowSelectButton.
            set {
                item = value;
                if (item.VideoReward) {
                    selectButton.gameObject.SetActive(false);
                    coinButton.gameObject.SetActive(false);
                    videoButton.gameObject.SetActive(true);
                    purchasedButton.gameObject.SetActive(false);
                } else {
                    selectButton.gameObject.SetActive(false);
                    coinButton.gameObject.SetActive(true);
                    videoButton.gameObject.SetActive(false);
                    purchasedButton.gameObject.SetActive(false);
                }
            }
        }

        public void Initialize() {
            // StageId counts from 1, so stage 1 reads index 0 of the size arrays.
            gameObject.name = "AreaType" + this.Item.StageId;
            this._backgroundImage.spriteName = this.Item.ImageName;
            // The #,# format groups thousands, so 12345 shows "12,345" in a comma culture, while a
            // size of 0 shows an empty label.
            this._lengthLabel.text = $"{WorldManager.StageWidth[this.Item.StageId - 1]:#,#}";
            this._heightLabel.text = $"{WorldManager.StageHeight[this.Item.StageId - 1]:#,#}";
        }

        public void SetPrice(string price) {
            this.priceLabel.text = price;
        }

        public void ShowSelectButton() {
            this.selectButton.gameObject.SetActive(true);
            this.coinButton.gameObject.SetActive(false);
            this.videoButton.gameObject.SetActive(false);
            this.purchasedButton.gameObject.SetActive(false);
        }

        public void OnClickEvent() {
            // When neither logic object is found, the click does nothing.
            MainLogic mainLogic = GameObject.FindObjectOfType<MainLogic>();
            if (mainLogic != null) {
                mainLogic.OnClickSelectArea(gameObject);
            } else {
                ShopLogic shopLogic = GameObject.FindObjectOfType<ShopLogic>();
                if (shopLogic != null) {
                    shopLogic.OnClickSelectArea(gameObject);
                }
            }
        }

    }
}
