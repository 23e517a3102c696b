/*
 * One shop row for coins. Initialize sets the badge, sprite, count and button text, taking the
 * localized store price from PaymentManager for paid items. Clicking a paid item runs an age check
 * and, if the player agrees, calls PurchaseCoins. Clicking the video item shows a rewarded ad,
 * then a notice, and then credits free coins. For the video item, Start builds a cooldown timer
 * that shows or hides this row as its available count changes.
 */
using Jallerio.Remake.Payment;
using UniRx;
using UnityEngine;

namespace Jallerio.Remake.Shop
{
    public class MoneyItemUi : MonoBehaviour, IHasItem<MoneyItem>
    {
        [SerializeField] GameObject _recommendedGameObject;
        [SerializeField] UILabel _buttonLabel;
        [SerializeField] UISprite _sprite;
        [SerializeField] UILabel _countLabel;
        /// <summary>
        /// Created only in Start, and only for the video item. ShowVideoAd depends on Start having
        /// already run.
        /// </summary>
        private VideoAdCooldownTimer cooldownTimer;

        public MoneyItem Item { get; set; }

        public void Initialize()
        {
            _recommendedGameObject.gameObject.SetActive(Item.IsRecommended);
            _sprite.spriteName = Item.SpriteName;
            _sprite.MakePixelPerfect();

            if (Item.IsMovieReward)
            {
                int coinCount = RemoteConfig.VideoCoinShopCoins();
                _countLabel.text = coinCount.ToString();
                // Writes the remote count back onto the item, so the dialogs and the credit use
                // the same number.
                Item.DisplayCount = coinCount;
            }
            else
            {
                _countLabel.text = Item.DisplayCount.ToString();
            }

            if (Item.HasConsumableItem)
            {
                // Reads store metadata, which requires PaymentManager's store to be initialized.
                _buttonLabel.text = PaymentManager.Instance.GetMetadeta(Item.ConsumableKey).localizedPriceString;
            }
            else
            {
                _buttonLabel.text = Localization.Get("paying_currency_purchase_screen_6");
            }
        }

        public void OnClickCallBack()
        {
            if (Item.IsMovieReward)
            {
                ShowVideoAd(Item);
                return;
            }

            DefaultDialog.ShowDialogAsync(Localization.Get("age_confirm_title"), Localization.Get("age_confirm_body"), DialogButtons.YesNo)
                .ContinueWith(result =>
                {
                    if (result == DialogResult.OK)
                    {
                        return Observable.Return(DialogResult.OK);
                    }

                    return DefaultDialog
                        .ShowDialogAsync(Localization.Get("age_confirm_failure"), string.Empty, DialogButtons.OK)
                        .Select(_ => DialogResult.Cancel);
                })
                .OK()
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ => PaymentManager.Instance.PurchaseCoins(Item.ConsumableKey));
        }

        private static VideoRewardDialog VideoAdConfirmationDefaultDialog(MoneyItem item)
        {
            var message = Localization.Get("ad_002").Replace("{0}", item.DisplayCount.ToString());
            var dialog = VideoRewardDialog.Create(message,
                "video_coin_ok",
                "video_coin_cancel");

            return dialog;
        }

        private void ShowVideoAd(MoneyItem item)
        {
            // Clicks are ignored while the cooldown has no views left.
            if (!cooldownTimer.CanWatch)
            {
                return;
            }

            // SingleOrDefault and the null filter drop a skipped or failed ad, so no notice or
            // coins follow. Coins are added only after the notice closes. An ApiErrorException
            // ends the chain without starting the cooldown.
            VideoAd.ShowAsync(VideoAdConfig.Ads.LoadCandyShop(), VideoAdConfirmationDefaultDialog(item))
                .SingleOrDefault()
                .Where(reward => reward != null)
                .ContinueWith(reward =>
                {
                    var message = string.Format(Localization.Get("ad_003"), Item.DisplayCount);
                    return DefaultDialog.ShowDialogAsync(message, string.Empty, DialogButtons.OK);
                })
                .ContinueWith(_ => SingletonMonoBehaviour<GameMaster>.Instance.AddFreeCoinsAsync(Item.DisplayCount)
                    .CatchIgnore((ApiErrorException e) => { })
                )
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ => { cooldownTimer.OnWatched(); });
        }

        private void Start()
        {
            // Paid items need no cooldown, so nothing is set up for them.
            if (!Item.IsMovieReward)
            {
                return;
            }

            cooldownTimer = new VideoAdCooldownTimer(
                "videocd_candyshop_count",
                "videocd_candyshop_time",
                System.TimeSpan.FromMinutes(RemoteConfig.VideoCoinShopCooldownMinutes()),
                RemoteConfig.VideoCoinShopAdsPerCooldown()
            );

            // StartWith applies the current count at once, and each later change re-evaluates
            // visibility.
            cooldownTimer.ObserveAvailableCountChanged()
                .StartWith(cooldownTimer.AvailableCount)
                .TakeUntilDestroy(gameObject)
                .SubscribeWithState(this, (_, self) => self.RefreshVideoItem());
        }

        private void RefreshVideoItem()
        {
            if (cooldownTimer.CanWatch)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }

            // Showing or hiding this row changes the grid's content, so the grid is repositioned
            // and the scroll view is reset to fit.
            GetComponentInParent<UIGrid>().Reposition();

            var scrollView = GetComponentInParent<UIScrollView>();
            scrollView.ResetPosition();
            scrollView.UpdateScrollbars();
            scrollView.UpdatePosition();
        }
    }
}
