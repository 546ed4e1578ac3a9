/*
 * Runs Unity IAP purchases for the configured products and turns store callbacks into the
 * IPurchasesManager events. Init creates one UnityStoreListener and subscribes to its static
 * events. While no store controller exists, Init also registers every product from the settings
 * with Unity IAP. After that, purchases and lookups go through the listener's controller. A
 * completed purchase arrives with the store's product: its receipt JSON is read into a Receipt,
 * and the general id is mapped back to its ProductDefinition. The store keeps each purchase
 * pending until ConfirmPendingPurchase is called with the product id.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DalleMex.Libraries.Payments
{
    public class UnityPurchasesManager : IPurchasesManager, IDisposable
    {
        public event PurchaseCompletedEventHandler PurchaseCompleted;
        public event PurchaseFailedEventHandler PurchaseFailed;

        private UnityStoreListener storeListener;

        private PurchasesSettings settings;
        private bool _destroyed;

        public void Init(PurchasesSettings settings)
        {
            _destroyed = false;
            
            // Only an Init without a listener creates one and subscribes. A repeat call keeps the
            // first settings and does not subscribe a second time.
            if (storeListener == null)
            {
                this.settings = settings;
                storeListener = new UnityStoreListener(settings);
                UnityStoreListener.PurchaseFailed += OnPurchaseFailed;
                UnityStoreListener.PurchaseCompleted += OnPurchaseCompleted;
            }

            // The controller lives in a static field of UnityStoreListener, so a store set up
            // earlier is reused instead of being initialized again.
            if (storeListener.StoreController == null)
            {
                InitializePurchasing();
            }
        }

        public void Dispose()
        {
            if (storeListener != null)
            {
                storeListener = null;
                // The listener's events are static, so without these removals they would keep
                // referencing this manager after it is disposed.
                UnityStoreListener.PurchaseFailed -= OnPurchaseFailed;
                UnityStoreListener.PurchaseCompleted -= OnPurchaseCompleted;
            }

            settings = null;
            _destroyed = true;
        }

        private void OnPurchaseCompleted(string productId, Product product)
        {
            if(_destroyed)
            {
                return;
            }
            
            // product.receipt is Unity IAP's JSON receipt. Its Store, TransactionID and Payload
            // keys fill the Receipt fields of the same names.
            Receipt receipt = JsonUtility.FromJson<Receipt>(product.receipt);
            PurchaseCompleted?.Invoke(GetIAPProductById(productId), receipt);
        }

        private void OnPurchaseFailed(string productId)
        {
            if(_destroyed)
            {
                return;
            }
            
            PurchaseFailed?.Invoke(GetIAPProductById(productId));
        }

        /// <summary>
        /// Reads the listener, so it throws if Init has never run.
        /// </summary>
        public bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return storeListener.StoreController != null && storeListener.StoreExtensionProvider != null;
        }

        private void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            Log.Debug("UnityPurchasesManager: InitializePurchasing()");

            var builder = ConfigurationBuilder.Instance(
                StandardPurchasingModule.Instance()
            );

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            foreach (ProductDefinition productDefinition in settings.Products)
            {
                // A product with store-specific ids registers each id under the store name from
                // GetStoreName. Any other product uses its general id for every store.
                if (productDefinition.StoreSpecificIds != null && productDefinition.StoreSpecificIds.Length > 0)
                {
                    IDs storeSpecificIDs = new IDs();
                    foreach (var storeSpecificId in productDefinition.StoreSpecificIds)
                    {
                        storeSpecificIDs.Add(storeSpecificId.id, GetStoreName(storeSpecificId.store));
                    }

                    builder.AddProduct(productDefinition.Id, GetProductType(productDefinition.Type), storeSpecificIDs);
                }
                else
                {
                    builder.AddProduct(productDefinition.Id, GetProductType(productDefinition.Type));
                }
            }

            // This call is asynchronous: the listener's OnInitialized or OnInitializeFailed
            // answers later. Until OnInitialized runs, IsInitialized stays false and purchases are
            // refused with a warning.
            UnityPurchasing.Initialize(storeListener, builder);
        }

        public void PurchaseWithId(string productId)
        {
            if (IsInitialized())
            {
                Product product = storeListener.StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Log.Debug("UnityPurchasesManager: Purchasing product asychronously: " + product.definition.id);

                    storeListener.StoreController.InitiatePurchase(product);
                }
                else
                {
                    Log.Warning("UnityPurchasesManager: BuyProductID FAILED: either product not found or not available for purchase.");
                }
            }
            else
            {
                Log.Warning("UnityPurchasesManager: BuyProductID FAILED: In-App Purchasing is not initialized.");
            }
        }

        /// <summary>
        /// Linear, case-sensitive match on Id in settings order. The first match wins, and an
        /// unknown id gives null.
        /// </summary>
        public ProductDefinition GetIAPProductById(string productId)
        {
            foreach (var product in settings.Products)
            {
                if (product.Id.Equals(productId))
                {
                    return product;
                }
            }

            return null;
        }

        public ProductMetadata GetProductLocalizedData(string productId)
        {
            if (!IsInitialized())
            {
                Log.Warning("UnityPurchasesManager: GetProductLocalizedData FAILED: In-App Purchasing is not initialized.");
                return null;
            }

            Product product = storeListener.StoreController.products.WithID(productId);

            if (product != null)
            {
                return product.metadata;
            }

            Log.Warning("UnityPurchasesManager: GetProductLocalizedData FAILED: Not found product with id: " + productId);
            return null;
        }

        public ProductInfo GetProductInfo(string productId)
        {
            ProductMetadata productInfo = GetProductLocalizedData(productId);

            ProductInfo result = new ProductInfo();
            // Without store data (store not initialized, or id unknown), the result carries the id
            // and "unknown" currency fields, and LocalizedPrice keeps its default.
            if(productInfo == null)
            {
                result.ProductId = productId;
                result.IsoCurrencySign = "unknown";
                result.IsoCurrencyCode = "unknown";
                return result;
            }
            
            result.LocalizedPrice = productInfo.localizedPrice;
            result.IsoCurrencyCode = productInfo.isoCurrencyCode;
            switch (productInfo.isoCurrencyCode)
            {
                case "USD":
                    result.IsoCurrencySign = "$";
                    break;
                case "EUR":
                    result.IsoCurrencySign = "€";
                    break;
                default:
                    // Any other currency gets a leading space before the code, so "GBP" gives "
                    // GBP".
                    result.IsoCurrencySign = " " + productInfo.isoCurrencyCode;
                    break;
            }

            return result;
        }

        public void ConfirmPendingPurchase(string productId)
        {
            // Needed because the listener returns Pending for every purchase. It reads the
            // controller directly, so the store must be initialized first.
            var pendingProduct = storeListener.StoreController.products.WithID(productId);
            storeListener.StoreController.ConfirmPendingPurchase(pendingProduct);
        }

        public static string GetStoreName(ProductStore store)
        {
            switch (store)
            {
                case ProductStore.AmazonAppStore:
                    return "AmazonApps";
                case ProductStore.AppleAppStore:
                    return "AppleAppStore";
                case ProductStore.GooglePlay:
                    return "GooglePlay";
                case ProductStore.MacAppStore:
                    return "MacAppStore";
                case ProductStore.SamsungApps:
                    return "SamsungApps";
                case ProductStore.WindowsStore:
                    return "WinRT";
                // A store with no case maps to an empty name.
                default:
                    return string.Empty;
            }
        }

        public static UnityEngine.Purchasing.ProductType GetProductType(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.Consumable:
                    return UnityEngine.Purchasing.ProductType.Consumable;
                case ProductType.NonConsumable:
                    return UnityEngine.Purchasing.ProductType.NonConsumable;
                case ProductType.Subscription:
                    return UnityEngine.Purchasing.ProductType.Subscription;
                // A value with no case is treated as Consumable.
                default:
                    return UnityEngine.Purchasing.ProductType.Consumable;
            }
        }
    }
}
