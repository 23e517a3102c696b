// Stand-in for Unity IAP (UnityEngine.Purchasing): the store knows the configured products and answers unpaid, every purchase fails.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IPurchasingModule { }

    public interface IStoreConfiguration { }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public sealed class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    public sealed class ProductMetadata
    {
        // No store is asked, so no price is known.
        public string localizedPriceString { get; internal set; } = string.Empty;
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; } = new ProductMetadata();

        public bool availableToPurchase { get { return true; } }
    }

    public sealed class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(IEnumerable<Product> products) { all = products.ToList(); }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    public sealed class ConfigurationBuilder
    {
        sealed class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public void SetPublicKey(string key) { }
        }

        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            if (typeof(T) == typeof(IGooglePlayConfiguration)) return (T)(object)new GooglePlayConfiguration();
            throw new NotSupportedException("No store configuration " + typeof(T).Name);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Set only by a test's own code: when true, a purchase succeeds (ProcessPurchase) instead of failing.
        public static bool PurchasesSucceed;

        sealed class Controller : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Controller(IStoreListener listener, ConfigurationBuilder builder)
            {
                this.listener = listener;
                products = new ProductCollection(builder.definitions.Select(d => new Product(d)));
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                PlayerLoop.Post(() =>
                {
                    if (PurchasesSucceed) listener.ProcessPurchase(new PurchaseEventArgs(product));
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }

            public void ConfirmPendingPurchase(Product product) { }
        }

        // The store comes up a frame later with the configured products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener, builder);
            PlayerLoop.Post(() => listener.OnInitialized(controller, controller));
        }
    }
}
