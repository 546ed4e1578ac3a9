/*
 * Lists six app stores, and PurchasesSettings picks one as its Android target.
 */
namespace DalleMex.Libraries.Payments
{
    public enum ProductStore
    {
        GooglePlay,
        AmazonAppStore,
        AppleAppStore,
        MacAppStore,
        SamsungApps,
        WindowsStore
    }
}
