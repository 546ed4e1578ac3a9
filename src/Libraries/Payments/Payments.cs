/*
 * Runs a purchase as a round trip between a purchase server and the Unity store. MakePurchase
 * reads price and currency from the store and asks the server to create a purchase. The server's
 * create reply starts the store purchase of its store_id, and the store's receipt is then sent
 * back for verification. A verified reply raises PurchaseVerifiedEvent and then confirms the
 * pending store purchase. Errors from the messaging layer or the store surface as
 * PurchaseFailedEvent. Init must run before any purchase or product lookup, because the store
 * manager is created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace DalleMex.Libraries.Payments
{
    /// <inheritdoc cref="IPayments"/>
    public class Payments : IPayments, IDisposable
    {
        private PaymentsMessaging _paymentsMessaging;
        private PurchasesSettings _purchasesSettings;
        private IPurchasesManager _purchasesManager;
        private string _playerId = null;

        public event EventHandler<PurchaseVerifiedEventArgs> PurchaseVerifiedEvent;
        public event EventHandler<PurchaseFailedEventArgs> PurchaseFailedEvent;

        public Payments(ICoroutineStarter coroutineStarter)
        {
            _paymentsMessaging = new PaymentsMessaging(coroutineStarter);
            _paymentsMessaging.PurchaseCreatedEvent += OnPurchaseCreatedEventHandler;
            _paymentsMessaging.PurchaseVerifiedEvent += OnPurchaseVerifiedEventHandler;
            _paymentsMessaging.ErrorOccurredEvent += OnPurchaseFailedEventHandler;
        }

        public void Dispose()
        {

            _paymentsMessaging.PurchaseCreatedEvent -= OnPurchaseCreatedEventHandler;
            _paymentsMessaging.PurchaseVerifiedEvent -= OnPurchaseVerifiedEventHandler;
            _paymentsMessaging.ErrorOccurredEvent -= OnPurchaseFailedEventHandler;
            _paymentsMessaging.Dispose();
            _paymentsMessaging = null;

            // The store manager exists only after Init, so a Dispose before Init stops here.
            if (_purchasesManager == null) return;

            _purchasesManager.Dispose();
        }

        public void Init(string playerId, string apiUrl, Store targetStore, List<ProductDefinition> products, int maxRetryCount = 5, int retryWaitSeconds = 2)
        {
            PaymentsConfig config = new PaymentsConfig();

            config.ApiUrl = apiUrl;
            config.TargetStore = targetStore;
            config.MaxRetryCount = maxRetryCount;
            config.RetryWaitSeconds = retryWaitSeconds;

            // Kept for every create and verify request made later.
            _playerId = playerId;

            _paymentsMessaging.Init(config);

            _purchasesSettings = new PurchasesSettings();
            // For local validation - javascript or native (IOS - UnityPurchasing.AppleStuff)
            _purchasesSettings.IsValidateAppleReceipt = false;
            // Both local receipt checks stay off. Verification instead goes to the server through
            // VerifyPurchase.
            _purchasesSettings.IsValidateGooglePlayReceipt = false;

            foreach (var product in products)
            {
                _purchasesSettings.Products.Add(product);
            }

            _purchasesManager = new UnityPurchasesManager();
            _purchasesManager.PurchaseCompleted += PurchaseCompletedHandler;
            _purchasesManager.PurchaseFailed += PurchaseFailedHandler;
            // Handlers are attached before Init, so anything the manager reports during its own
            // setup already reaches them.
            _purchasesManager.Init(_purchasesSettings);
        }

        public ProductInfo GetProductInfo(string productId)
        {
            return _purchasesManager.GetProductInfo(productId);
        }

        public void MakePurchase(string productStoreId, string productReferenceId)
        {

            var purchaseParams = GetProductInfo(productStoreId);

            // The store's localized price and ISO currency code travel with the create request.
            // The store purchase itself starts only once the server's create reply arrives.
            _paymentsMessaging.CreatePurchase(
                _playerId, productStoreId, productReferenceId,
                purchaseParams.LocalizedPrice, purchaseParams.IsoCurrencyCode
            );

        }

        private void OnPurchaseCreatedEventHandler(object sender, PurchaseCreatedEventArgs e)
        {

            CreateMessage message = e.CreateMessage;
            // The product bought is the store_id echoed in the server's reply, not the id passed
            // to MakePurchase.
            _purchasesManager.PurchaseWithId(message.store_id);

        }

        private void OnUnityPurchaseCompleted(string store_id, Receipt receipt)
        {

            var purchaseParams = GetProductInfo(store_id);

            // Verification re-reads price and currency from the store and sends them with the raw
            // receipt payload.
            _paymentsMessaging.VerifyPurchase(receipt.Payload, _playerId, store_id,
                purchaseParams.LocalizedPrice, purchaseParams.IsoCurrencyCode
            );

        }

        private void OnPurchaseVerifiedEventHandler(object sender, PurchaseVerifiedEventArgs e)
        {
            if (PurchaseVerifiedEvent != null)
            {
                PurchaseVerifiedEvent.Invoke(sender, e);
            }

            // Confirmation follows the public event, so an exception from a subscriber escapes
            // before the pending purchase is confirmed.
            ConfirmPendingPurchase(e.VerifyMessage.store_id);
        }

        private void ConfirmPendingPurchase(string productId)
        {
            _purchasesManager.ConfirmPendingPurchase(productId);
        }

        private void OnPurchaseFailedEventHandler(object sender, PurchaseFailedEventArgs e)
        {
            if (PurchaseFailedEvent == null) return;

            PurchaseFailedEvent.Invoke(sender, e);
        }

        private void PurchaseFailedHandler(ProductDefinition productDefinition)
        {
            // The failing product is not passed on, so subscribers get only this fixed text.
            OnPurchaseFailedEventHandler(this, new PurchaseFailedEventArgs { Message = "IAPManager: pruchase failed" });
        }
        private void PurchaseCompletedHandler(ProductDefinition productDefinition, Receipt receipt)
        {
            OnUnityPurchaseCompleted(productDefinition.Id, receipt);
        }

        ///****** Debug functions

        public void TestUnityPurchase(string productId)
        {
            // The test handler runs alongside PurchaseCompletedHandler, so a test purchase is
            // still sent for server verification as well.
            _purchasesManager.PurchaseCompleted += OnTestUnityPurchaseCompleted;
            _purchasesManager.PurchaseWithId(productId);
        }

        private void OnTestUnityPurchaseCompleted(ProductDefinition productDefinition, Receipt receipt)
        {
            // Unsubscribes on the first completion, then fakes a verified reply carrying only
            // store_id. That reply raises PurchaseVerifiedEvent and confirms the pending purchase.
            _purchasesManager.PurchaseCompleted -= OnTestUnityPurchaseCompleted;

            var args = new PurchaseVerifiedEventArgs();
            args.VerifyMessage = new Message();
            args.VerifyMessage.store_id = productDefinition.Id;

            OnPurchaseVerifiedEventHandler(this, args);
        }
    }
}
