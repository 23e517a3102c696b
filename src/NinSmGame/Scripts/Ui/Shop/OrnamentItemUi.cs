/*
 * Shows one decoration shop entry and buys it. Initialize needs Item set first; it fills the
 * sprite, name, price, currency icon and an owned/maximum count, and disables the buy button once
 * the owned count reaches the item master's maximum. Start wires the button to OnButtonClick, and
 * a successful purchase refreshes only the count label.
 */
using Jallerio.Remake.Payment;
using UniRx;
using UnityEngine;

namespace Jallerio.Remake.Shop {
    public class OrnamentItemUi : MonoBehaviour, IHasItem<OrnamentItem> {
        
        [SerializeField]
        private UI2DSprite _ui2DSprite;
        
        [SerializeField]
        private UILabel _countLabel;
        
        [SerializeField]
        private UILabel _nameLabel;
        
        [SerializeField]
        private UIButton _button;
        
        [SerializeField]
        private UILabel _buttonLabel;
        
        [SerializeField]
        private UIBasicSprite _coinIcon;
        
        [SerializeField]
        private UIBasicSprite _candyIcon;
        
        public OrnamentItem Item { get; set; }

        public void Initialize() {
            var partsKey = this.Item.PartsId.ToString();
            _ui2DSprite.sprite2D = PartsManager.FindPartsFromCache(partsKey).sprite;
            _ui2DSprite.MakePixelPerfect();
            
            UpdateCount();
            
            _nameLabel.text = this.Item.DisplayName;

            // At or over the maximum, the count label turns light red and every sprite under the
            // button goes gray; below it, everything is set back to white, so calling Initialize
            // again restores the normal look.
            if (IsPartsMax(PartsManager.Count(partsKey), partsKey)) {
                _countLabel.color = new Color(1.0f, 0.5f, 0.5f, 1.0f);
                _button.enabled = false;
                foreach (var sprite in _button.GetComponentsInChildren<UIBasicSprite>()) {
                    sprite.color = Color.gray;
                }
            } else {
                _countLabel.color = Color.white;
                _button.enabled = true;
                foreach (var sprite in _button.GetComponentsInChildren<UIBasicSprite>()) {
                    sprite.color = Color.white;
                }
            }
            
            _buttonLabel.text = this.Item.Price.ToString();

            UpdateCurrencyIcon();
        }

        private static int PartsMaxCount(string partsKey) {
            return PartsManager.ItemMasterByPartsKey(partsKey).MaxSize;
        }

        /// <summary>
        /// Uses &gt;=, so a count equal to MaxSize already counts as full.
        /// </summary>
        private static bool IsPartsMax(int nowCount, string partsKey) {
            return nowCount >= PartsMaxCount(partsKey);
        }

        private void Start() {
            _button.onClick.Add(new EventDelegate(() => {
                OnButtonClick();
            }));
        }

        private void OnButtonClick() {
            var price = this.Item.Price;
            // The price read here is the one shown in the not-enough-coins dialog; any other error
            // is rethrown from the subscription.
            DecorationPayment.BuyAsync(this.Item.PartsId.ToString(), price)
                .SubscribeWithState(this, (_, self) => {
                    self.UpdateCount();
                }, (error, self) => {
                    if (error is DecorationPayment.NotEnoughCoinsException) {
                        DefaultDialog.ShowNotEnoughCoinsDialog(price);
                    } else {
                        throw error;
                    }
                });
        }

        private void UpdateCount() {
            // Reads like "3/10": the owned count from PartsManager over the item master's MaxSize.
            _countLabel.text = $"{PartsManager.Count(this.Item.PartsId.ToString())}/{PartsMaxCount(this.Item.PartsId.ToString())}";
        }

        private void UpdateCurrencyIcon() {
            // Exactly one icon is shown; a currency other than Coin or Candy throws
            // InvalidOperationException, which Initialize does not catch.
            switch (this.Item.Currency) {
                case OrnamentItemCurrency.Coin:
                    _coinIcon.gameObject.SetActive(true);
                    _candyIcon.gameObject.SetActive(false);
                    break;
                case OrnamentItemCurrency.Candy:
                    _coinIcon.gameObject.SetActive(false);
                    _candyIcon.gameObject.SetActive(true);
                    break;
                default:
                    throw new System.InvalidOperationException();
            }
        }
        
    }
}
