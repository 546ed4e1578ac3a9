namespace DalleMex.CatsApplication
{
    /// <summary>
    /// A download failed; the loader decides whether to retry.
    /// </summary>
    public delegate void OnDefinitionDownloadFailedDelegate();
}
