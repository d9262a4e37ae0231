// Stand-in for Unity IAP (UnityEngine.Purchasing; no store here): initializes with the configured
// products and answers every purchase unpaid (PaymentDeclined); only a test setting
// FakeStore.payNextPurchase (host hook) makes the next purchase pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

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
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The module argument is ignored, and each builder starts with no products.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product reports this fixed price and currency. In Unity IAP these values come from
        /// the store.
        /// </summary>
        public string localizedPriceString { get; } = "$0.99";
        public string isoCurrencyCode { get; } = "USD";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// This is always true in this stub. In Unity IAP it depends on what the store reports for
        /// the product.
        /// </summary>
        public bool availableToPurchase => true;
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("[Purchasing] Initialize " + builder.products.Count + " products");
            // The listener callbacks run before Initialize returns. In Unity IAP, initialization
            // finishes later and asynchronously.
            if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else { var store = new FakeStore(listener, builder.products); listener.OnInitialized(store, store); }
        }
    }

    // The store the listener gets. Host hook (not Unity API): payNextPurchase, set only by a test,
    // makes the next purchase pay (ProcessPurchase); it is cleared on EngineHost.resetting.
    public class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool payNextPurchase;
        readonly IStoreListener listener;

        static FakeStore() { EngineHost.resetting += () => payNextPurchase = false; }

        internal FakeStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d)).ToArray());
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            bool known = product != null && products.all.Contains(product);
            bool pay = known && payNextPurchase;
            Debug.Log("[Purchasing] InitiatePurchase " + product?.definition.id + ": " + (!known ? "unavailable" : pay ? "paid" : "declined"));
            if (pay)
            {
                payNextPurchase = false;
                // The PurchaseProcessingResult that ProcessPurchase returns is ignored, so Pending
                // has no effect here. Unity IAP keeps a pending purchase open until it is
                // confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else listener.OnPurchaseFailed(product, known ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable);
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("[Purchasing] RestoreTransactions: nothing to restore");
            callback?.Invoke(true);
        }
    }
}
