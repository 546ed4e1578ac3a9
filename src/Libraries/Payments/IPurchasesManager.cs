using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DalleMex.Libraries.Payments
{
    public delegate void PurchaseCompletedEventHandler(ProductDefinition product, Receipt receipt);

    public delegate void PurchaseFailedEventHandler(ProductDefinition product);

    /// <summary>
    /// The store's purchase flow: products set up by Init, bought by id, and confirmed once the
    /// server has verified them.
    /// </summary>
    public interface IPurchasesManager
    {
        event PurchaseCompletedEventHandler PurchaseCompleted;
        event PurchaseFailedEventHandler PurchaseFailed;

        void Init(PurchasesSettings settings);

        void Dispose();

        void PurchaseWithId(string productId);

        ProductInfo GetProductInfo(string productId);

        void ConfirmPendingPurchase(string productId);
    }

    /// <summary>
    ///     The IAP Product definition. Used to create a list of products which can be sold through in-app purchases.
    /// </summary>
    [Serializable]
    public class ProductDefinition
    {
        [Serializable]
        public class StoreSpecificId
        {
            public ProductStore store;
            public string id;
        }

        /// <summary>
        ///     Gets the product's name.  This field has no functional bearing on
        ///     purchasing, and is intended for management purposes only.
        /// </summary>
        [SerializeField]
        string name;

        /// <summary>
        ///     Gets the product's type; either consumable, non-consumable, or
        ///     subscription.
        /// </summary>
        [SerializeField]
        ProductType type;

        /// <summary>
        ///     Gets the product's ID.
        /// </summary>
        [SerializeField]
        string id;

        /// <summary>
        ///     Gets the product's price.
        /// </summary>
        [SerializeField]
        string price;

        /// <summary>
        ///     Gets the product's description.
        /// </summary>
        [SerializeField]
        string description;

        /// <summary>
        ///     Store specific ids.
        /// </summary>
        [SerializeField]
        StoreSpecificId[] storeSpecificIds;

        public string Name
        {
            get => name;
            set => this.name = value;
        }

        public string Id
        {
            get => id;
            set => this.id = value;
        }

        public ProductType Type
        {
            get => type;
            set => type = value;
        }

        public string Price
        {
            get => price;
            set => price = value;
        }

        public string Description => description;

        public StoreSpecificId[] StoreSpecificIds => storeSpecificIds;
    }

    [Serializable]
    public class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
