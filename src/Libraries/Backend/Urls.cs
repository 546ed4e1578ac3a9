namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// Names of the service URLs in the server's URL list.
    /// </summary>
    public enum Urls
    {
        api,
        login,
        command_processing,
        command_processing_collection,
        paymentVerification
    }
}
