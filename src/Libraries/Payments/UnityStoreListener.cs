/*
 * Receives Unity IAP callbacks, keeps the store controller and extension provider, and decides
 * whether each purchase is valid before passing it on through static events. ProcessPurchase
 * checks the receipt on Android or Apple platforms when the settings ask for it. It then raises
 * PurchaseCompleted or PurchaseFailed with the product's general id and leaves every transaction
 * pending for the purchases manager to confirm. Initialization failures are only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace DalleMex.Libraries.Payments
{
    public class UnityStoreListener : IStoreListener
    {
        public delegate void PurchaseCompletedEventHandler(string productId, Product product);
        public delegate void PurchaseFailedEventHandler(string productId);

        /// <summary>
        /// These events are static, so handlers registered through any instance hear callbacks from
        /// every instance.
        /// </summary>
        public static event PurchaseCompletedEventHandler PurchaseCompleted;
        public static event PurchaseFailedEventHandler PurchaseFailed;

        private readonly PurchasesSettings _settings;
        /// <summary>
        /// Static, so the controller set by one listener is seen through every instance and stays
        /// after that listener is dropped.
        /// </summary>
        private static IStoreController _storeController; // The Unity Purchasing system.
        private static IExtensionProvider _storeExtensionProvider;

        public UnityStoreListener(PurchasesSettings settings)
        {
            _settings = settings;
        }

        public IStoreController StoreController => _storeController;

        public IExtensionProvider StoreExtensionProvider => _storeExtensionProvider;

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Log.Debug("UnityStoreListener: OnInitialized: PASS");

            _storeController = controller;
            _storeExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Log.Warning("UnityStoreListener: OnInitializeFailed. InitializationFailureReason:" + error);
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Log.Warning($"UnityStoreListener: Purchase product FAILED: Product: '{product.definition.storeSpecificId}', PurchaseFailureReason: {failureReason}");

            // Raised with the general product id, while the log shows the store-specific id.
            PurchaseFailed?.Invoke(product.definition.id);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Log.Debug("UnityStoreListener: Processing purchase of product: " + args.purchasedProduct.transactionID);

            // A purchase counts as valid unless validation is required and fails. Platforms other
            // than Android and the listed Apple ones never validate.
            bool validPurchase = true;
            bool requireReceiptValidation = false;

            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android, validation needs both this setting and a target store of GooglePlay;
                // Amazon or Samsung targets skip it.
                requireReceiptValidation = _settings.IsValidateGooglePlayReceipt;

                // Start by only doing receipt validation with Google Play Store.
                requireReceiptValidation &=
                    GetAndroidStore(_settings.TargetAndroidStore) == AndroidStore.GooglePlay;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer ||
                     Application.platform == RuntimePlatform.OSXPlayer ||
                     Application.platform == RuntimePlatform.tvOS)
            {
                requireReceiptValidation = _settings.IsValidateAppleReceipt;
            }

            if (requireReceiptValidation)
            {
                validPurchase = ValidateReceipt(args.purchasedProduct.receipt, true);
            }


            string productId = args.purchasedProduct.definition.id;
            
            if (validPurchase)
            {
                Log.Debug("UnityStoreListener: Product purchase completed.");
                PurchaseCompleted?.Invoke(productId, args.purchasedProduct);
            }
            else
            {
                Log.Warning("UnityStoreListener: Purchase FAILED: Invalid receipt.");
                PurchaseFailed?.Invoke(productId);
            }
            
            // Pending keeps the transaction open, and Unity IAP may deliver it again, until
            // ConfirmPendingPurchase is called.
            return PurchaseProcessingResult.Pending;
        }

        private static bool ValidateReceipt(string receipt, bool logReceiptContent = false)
        {
            bool validPurchase = true;
            byte[] googlePlayTangleData = null;
            byte[] appleTangleData = null;

            googlePlayTangleData = GooglePlayTangle.Data();
            
            
            // The validator checks the receipt's signature with the tangle data and also matches
            // it against the app's identifier.
            var validator = new CrossPlatformValidator(googlePlayTangleData, appleTangleData, Application.identifier);
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                IPurchaseReceipt[] result = validator.Validate(receipt);

                if (logReceiptContent)
                {
                    // For informational purposes, we list the receipt(s)
                    Log.Debug("Receipt contents:");
                    foreach (IPurchaseReceipt productReceipt in result)
                    {
                        if (productReceipt != null)
                        {
                            Log.Debug(productReceipt.productID);
                            Log.Debug(productReceipt.purchaseDate.ToString());
                            Log.Debug(productReceipt.transactionID);
                        }
                    }
                }
            }
            catch (IAPSecurityException)
            {
                Log.Debug("Receipt Validation: Invalid receipt.");
                // Only IAPSecurityException marks the receipt invalid; any other exception from
                // Validate propagates out of this method.
                validPurchase = false;
            }

            return validPurchase;
        }

        public static AndroidStore GetAndroidStore(ProductStore store)
        {
            switch (store)
            {
                case ProductStore.AmazonAppStore:
                    return AndroidStore.AmazonAppStore;
                case ProductStore.GooglePlay:
                    return AndroidStore.GooglePlay;
                case ProductStore.SamsungApps:
                    return AndroidStore.SamsungApps;
                // Any other store, such as AppleAppStore, maps to NotSpecified, which turns
                // Android validation off in ProcessPurchase.
                default:
                    return AndroidStore.NotSpecified;
            }
        }
    }
}
