/*
 * Buys a decoration part with coins through a cold observable: nothing happens until Subscribe.
 * Each subscription first checks the price and the coin balance. It then chains a confirmation
 * dialog, the purchase call and a success dialog, and forwards the end result to the subscriber.
 */
using System;
using Jallerio.Remake.Api;
using UniRx;

namespace Jallerio.Remake.Payment
{
    public static class DecorationPayment
    {
        public static IObservable<Unit> BuyAsync(string partsKey, int price)
        {
            return new BuyObservable(partsKey, price);
        }

        private class BuyObservable : IObservable<Unit>
        {
            private readonly string partsKey;

            private readonly int price;
            public BuyObservable(string partsKey, int price)
            {
                this.partsKey = partsKey;
                this.price = price;
            }

            public IDisposable Subscribe(IObserver<Unit> observer)
            {
                // A zero or negative price fails at once, before any coins or dialogs are
                // involved.
                if (price <= 0) {
                    observer.OnError(new InvalidOperationException("Decoration price is equal to or less than zero."));
                    return Disposable.Empty;
                }
                // E.g. 80 coins against a price of 100 fails with NotEnoughCoinsException before
                // any dialog opens.
                if (GameMaster.Coin < price) {
                    observer.OnError(new NotEnoughCoinsException());
                    return Disposable.Empty;
                }

                var item = PartsManager.ItemMasterByPartsKey(partsKey);
                // Returns the chain's own subscription, so disposing it stops any step still
                // pending.
                return
                    DefaultDialog.ShowDecorationBuyingConfirmationAsync(partsKey, item.CategoryId)
                        .OK()
                        .ContinueWith(_ => {
                            // CatchIgnore swallows ApiErrorException. The stream then completes
                            // without a value, so the success dialog is skipped and the subscriber
                            // sees only completion.
                            return GameMaster.Instance.BuyItemAsync(item.ItemId)
                                .CatchIgnore((ApiErrorException error) => {
                                });
                        })
                        .ContinueWith(
                            _ =>
                                DefaultDialog.ShowDialogAsync(
                                    Localization.Format("decoration_purchased",
                                        PartUtils.GetName(partsKey, item.CategoryId)),
                                    string.Empty,
                                    DialogButtons.OK))
                        .Subscribe(_ => {
                            // Fires once the success dialog emits.
                            observer.OnNext(Unit.Default);
                        },
                            error => {
                                observer.OnError(error);
                            },
                            () => {
                                observer.OnCompleted();
                            });
            }
        }

        /// <summary>
        /// Raised when the coin balance is below the price.
        /// </summary>
        public class NotEnoughCoinsException : Exception
        {
            public NotEnoughCoinsException()
            {
            }
        }
    }
}
