/*
 * Holds the purchase setup: the product list, one receipt-validation switch per store and the
 * Android store to target.
 */
using System.Collections.Generic;

namespace DalleMex.Libraries.Payments
{
    public class PurchasesSettings
    {
        /// <summary>
        /// The product list starts empty, not null.
        /// </summary>
        public List<ProductDefinition> Products = new List<ProductDefinition>();
        public bool IsValidateAppleReceipt;
        public bool IsValidateGooglePlayReceipt;
        public ProductStore TargetAndroidStore;
    }
}
