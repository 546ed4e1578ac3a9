namespace DalleMex.Libraries.Payments
{
    /// <summary>
    /// A product's price as the store shows it.
    /// </summary>
    public class ProductInfo
    {
        public string ProductId;
        public decimal LocalizedPrice;
        public string IsoCurrencyCode;
        public string IsoCurrencySign;
    }
}
