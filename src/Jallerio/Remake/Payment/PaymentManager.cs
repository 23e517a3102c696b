/*
 * Runs in-app coin purchases through Unity IAP. Start registers every entry of the fixed coin
 * table as a consumable product and starts store initialization with this object as the listener.
 * Once OnInitialized stores the controller and sets the ready flag, PurchaseCoins checks readiness
 * and product availability, asks the player to confirm, and starts the store purchase. The store
 * then calls ProcessPurchase, which credits the coins through GameMaster and confirms the pending
 * transaction only after that call succeeds. The coin table, keyed by product ID, is shared by
 * setup, purchase and fulfilment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Jallerio.Remake;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Jallerio.Remake.Payment
{
    /// <summary>
    /// 課金処理を実際に行うクラス
    /// </summary>
    public class PaymentManager : SingletonMonoBehaviour<PaymentManager>, IStoreListener
    {
        /// <summary>
        /// Null until the store reports successful initialization. GetMetadeta reads it without a
        /// check, so callers must wait for initialization.
        /// </summary>
        [CanBeNull]
        private IStoreController controller;
        /// <summary>
        /// Set only by OnInitialized. It stays false when initialization fails, so PurchaseCoins
        /// then shows the connection dialog.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Built once per instance from CoinProducts. ToDictionary throws on a duplicate product
        /// ID, and a lookup with an unknown ID throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, CoinProduct> coinProducts =
            CoinProducts().ToDictionary(coin => coin.ProductId);

        /// <summary>
        /// ストアが扱う商品の情報を返す
        /// </summary>
        /// <param name="productId">商品ID</param>
        /// <returns>ストアが扱う商品の情報</returns>
        public ProductMetadata GetMetadeta(string productId)
        {
            // Requires initialization to have finished and the ID to be registered with the store.
            // Shop buttons take their localized price strings from here.
            return controller.products.WithID(productId).metadata;
        }

        /// <summary>
        /// 課金情報を返す
        /// </summary>
        /// <param name="productId">プロダクトID</param>
        /// <returns>キャンディが獲得できる課金情報</returns>
        public CoinProduct GetCoinProduct(string productId)
        {
            return coinProducts[productId];
        }

        /// <summary>
        /// 商品を購入し、キャンディを付与する
        /// </summary>
        /// <param name="productId">商品ID</param>
        public void PurchaseCoins(string productId)
        {
            // Without initialization there is no controller, so the player is told the connection
            // is unavailable and nothing else happens.
            if (!initialized)
            {
                DefaultDialog.ShowDialogAsync(Localization.Get("internet_unavailable"), string.Empty, DialogButtons.OK)
                    .Subscribe();
                return;
            }

            var product = coinProducts[productId];
            var storeProduct = controller.products.WithID(product.ProductId);

            // The store may not list the product, or may mark it as unavailable. Both cases end in
            // the same dialog.
            if (storeProduct == null || !storeProduct.availableToPurchase)
            {
                DefaultDialog.ShowDialogAsync(Localization.Get("product_unavailable"), string.Empty, DialogButtons.OK)
                    .Subscribe();
                return;
            }

            // OK() lets only a confirming result through, so cancelling starts no purchase. The
            // outcome arrives later through ProcessPurchase or OnPurchaseFailed.
            DefaultDialog.ShowCoinBuyingConfirmationAsync(product.AddCount)
                .OK()
                .Subscribe(_ => controller.InitiatePurchase(storeProduct)
                );
        }

        /// <summary>
        /// Fixed table that pairs each store product ID with the number of coins it grants. For
        /// example, the second ID grants 4920.
        /// </summary>
        private static IEnumerable<CoinProduct> CoinProducts()
        {
            yield return new CoinProduct("com.miveno.kaburincreator.products.candy_1", 1200);
            yield return new CoinProduct("com.miveno.kaburincreator.products.candy_2", 4920);
            yield return new CoinProduct("com.miveno.kaburincreator.products.candy_3", 7560);
            yield return new CoinProduct("com.miveno.kaburincreator.products.candy_4", 12900);
            yield return new CoinProduct("com.miveno.kaburincreator.products.candy_5", 26400);
            yield return new CoinProduct("com.miveno.kaburincreator.products.candy_6", 40500);
            yield return new CoinProduct("com.miveno.kaburincreator.products.candy_7", 55200);
            yield return new CoinProduct("com.miveno.kaburincreator.products.candy_8", 115150);
        }

        private void Start()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
                "YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            foreach (var coin in coinProducts)
            {
                builder.AddProduct(coin.Value.ProductId, ProductType.Consumable);
            }

            // Initialization is asynchronous. Its outcome arrives through OnInitialized or
            // OnInitializeFailed below.
            UnityPurchasing.Initialize(this, builder);
        }

        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            initialized = true;
            this.controller = controller;
        }

        void IStoreListener.OnInitializeFailed(InitializationFailureReason reason)
        {
            Debug.LogError("Store initialization failed, reason=" + reason);
        }

        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs args)
        {
            // The purchased ID must be in the coin table, or the indexer throws before any coins
            // are added.
            var coin = coinProducts[args.purchasedProduct.definition.id];
            // An ApiErrorException is swallowed and ends the stream without a value. In that case
            // the Subscribe handler does not run, and the purchase is neither confirmed nor given
            // its sound.
            SingletonMonoBehaviour<GameMaster>.Instance.AddPaidCoinsAsync(coin.AddCount)
                .CatchIgnore((ApiErrorException error) =>
                    {
                    }
                )
                .Subscribe(_ =>
                    {
                        SoundManager.PlaySE("Purchase", 1f);
                        controller.ConfirmPendingPurchase(args.purchasedProduct);
                    }
                );

            // Pending keeps the transaction open with the store until ConfirmPendingPurchase runs
            // after the coins are credited.
            return PurchaseProcessingResult.Pending;
        }

        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.LogError("Purchasing failed, product=" + product.definition.id + ", reason=" + reason);
        }

        /// <summary>
        /// Immutable pair of a store product ID and the number of coins it adds.
        /// </summary>
        public sealed class CoinProduct
        {
            public CoinProduct(string id, int addCount)
            {
                ProductId = id;
                AddCount = addCount;
            }

            public string ProductId { get; private set; }

            public int AddCount { get; private set; }
        }
    }
}
