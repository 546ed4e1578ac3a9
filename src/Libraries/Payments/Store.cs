namespace DalleMex.Libraries.Payments
{
    /// <summary>
    /// The store whose receipts the payments server verifies.
    /// </summary>
    public enum Store
    {
        GooglePlay,
        AmazonBilling
    }
}
