// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the configured products and answers every
// purchase unpaid unless a test itself approves the next one (StandInStore.ApproveNextPurchase).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { PaymentDeclined }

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

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true here, whereas Unity reports whether the store offers the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Definitions.RemoveAll(definition => definition.id == id);
            Definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new StandInStore(listener, builder.Definitions);
            // The listener is called before Initialize returns, whereas Unity IAP reports the end
            // of initialization later, asynchronously.
            listener.OnInitialized(store, store);
            // A new install gets the account's owned products delivered again, as the phone's store does.
            store.RestoreTransactions(null);
        }
    }

    // Not a Unity API: the store behind the stand-in and the test hook that approves one purchase.
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Set only by a test's own call: the next InitiatePurchase is paid, then this goes back to false.
        public static bool ApproveNextPurchase;
        // Ids of the non-consumable products paid through this stand-in (re-delivered on restore).
        public static readonly List<string> ApprovedPurchases = new List<string>();

        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(MakeProduct).ToArray());
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                return;
            }
            if (!ApproveNextPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            ApproveNextPurchase = false;
            if (product.definition.type != ProductType.Consumable && !ApprovedPurchases.Contains(product.definition.id))
            {
                ApprovedPurchases.Add(product.definition.id);
            }
            Deliver(product);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var id in ApprovedPurchases.ToArray())
            {
                var product = products.WithID(id);
                if (product != null)
                {
                    Deliver(product);
                }
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        private void Deliver(Product product)
        {
            product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") +
                "\",\"Payload\":\"" + product.definition.id + "\"}";
            // The listener's Complete or Pending answer is ignored here, whereas Unity IAP keeps a
            // Pending purchase and delivers it again until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        private static Product MakeProduct(ProductDefinition definition)
        {
            // Every product gets the same price and currency and its own id as title and
            // description, whereas Unity fills these from the store's listing.
            var metadata = new ProductMetadata
            {
                localizedPriceString = "$0.99",
                isoCurrencyCode = "USD",
                localizedTitle = definition.id,
                localizedDescription = definition.id
            };
            return new Product(definition, metadata);
        }
    }
}
