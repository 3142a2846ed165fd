// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service, which is not rebuilt here: the store
// initialises with the products the builder adds, offers each at a price, and answers every purchase unpaid
// (OnPurchaseFailed). Only a test's own call to BillingStandIn.PayNextPurchase makes the next purchase pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules passed in are ignored and a fresh empty builder is returned, whereas Unity's
        /// builder uses the module to pick the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is dropped here, while Unity keeps it on the definition. The store
            // id is the product id, as in Unity when none is given.
            products.Add(new ProductDefinition { id = id, storeSpecificId = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new BillingStandIn.Store(listener);
            foreach (ProductDefinition definition in builder.products)
            {
                store.collection.list.Add(new Product
                {
                    definition = definition,
                    metadata = new ProductMetadata { localizedPriceString = "$1.99", localizedPrice = 1.99m, isoCurrencyCode = "USD" },
                    availableToPurchase = true
                });
            }
            // OnInitialized is called before Initialize returns, whereas Unity reports
            // initialisation later, asynchronously.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The billing stand-in. It answers unpaid; a test may make the next purchase pay.</summary>
    public static class BillingStandIn
    {
        private static bool payNext;

        /// <summary>For a test's own call only: the next purchase is paid.</summary>
        public static void PayNextPurchase() { payNext = true; }

        internal class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            internal readonly ProductCollection collection = new ProductCollection();

            internal Store(IStoreListener listener) { this.listener = listener; }

            public ProductCollection products { get { return collection; } }

            public void InitiatePurchase(Product product)
            {
                if (!payNext)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                payNext = false;
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\"}";
                // The result of ProcessPurchase is ignored, so Pending has no effect here. Unity
                // keeps a pending purchase and delivers it again.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            // Apple's extensions exist only on Apple platforms, which the game never runs on here.
            public T GetExtension<T>() where T : IStoreExtension
            {
                return default(T);
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Stand-in for Unity Analytics: transactions are logged.</summary>
    public static class Analytics
    {
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature, bool usingIAPService = false)
        {
            Debug.Log(string.Format("Analytics transaction: {0} {1} {2}", productId, amount, currency));
            return AnalyticsResult.Ok;
        }
    }
}
