// Stand-in for Unity IAP (UnityEngine.Purchasing), the app store's billing. It initializes with
// the configured products, and every purchase answers unpaid: the listener hears PaymentDeclined.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum AndroidStore
    {
        NotSpecified,
        GooglePlay,
        AmazonAppStore,
        SamsungApps
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Pending
    }

    public class IDs : Dictionary<string, string>
    {
        public new void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                this[store] = id;
            }
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Price stays 0 and the currency code empty here, as no store supplies metadata; in Unity
        /// IAP the store fills them.
        /// </summary>
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = string.Empty;
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Every product reports itself available here, while in Unity IAP availability comes from
        /// the store's product data.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> All = new List<Product>();

        public Product WithID(string id)
        {
            return All.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored here; in Unity IAP they supply the stores this configuration
            // is built for.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, id, type));
            return this;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Unity IAP uses the ID given for the store in use; this takes whichever
            // store-specific ID the dictionary enumerates first, or the generic id when storeIDs
            // is empty.
            string storeId = id;
            foreach (string specific in storeIDs.Values)
            {
                storeId = specific;
                break;
            }
            Products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private sealed class StoreController : IStoreController, IExtensionProvider
        {
            internal IStoreListener Listener;

            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>The store answers unpaid.</summary>
            public void InitiatePurchase(Product product)
            {
                Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public void ConfirmPendingPurchase(Product product)
            {
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController { Listener = listener };
            foreach (ProductDefinition definition in builder.Products)
            {
                controller.products.All.Add(new Product(definition));
            }
            // Initialization succeeds at once, inside this call, and OnInitializeFailed is never
            // called, unlike Unity IAP, which reports back later after querying the store.
            listener.OnInitialized(controller, controller);
        }
    }
}
