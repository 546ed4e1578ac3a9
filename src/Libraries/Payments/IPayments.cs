/*
 * Declares in-app purchases checked by a payments server. Init sets the player, API URL, store and
 * products, MakePurchase starts a purchase, and the outcome arrives through the verified or failed
 * event.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Libraries.Payments
{
    /// <summary>
    /// In-app purchases verified by the payments server.
    /// </summary>
    public interface IPayments
    {
        event EventHandler<PurchaseVerifiedEventArgs> PurchaseVerifiedEvent;
        event EventHandler<PurchaseFailedEventArgs> PurchaseFailedEvent;

        /// <summary>
        /// By default up to 5 retries are made, 2 seconds apart.
        /// </summary>
        void Init(string playerId, string apiUrl, Store targetStore, List<ProductDefinition> products, int maxRetryCount = 5, int retryWaitSeconds = 2);

        ProductInfo GetProductInfo(string productStoreId);

        void MakePurchase(string productStoreId, string productReferenceId);

        void TestUnityPurchase(string productId);

        void Dispose();
    }
}
