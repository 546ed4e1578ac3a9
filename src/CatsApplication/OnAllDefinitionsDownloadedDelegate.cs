namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Every requested sheet has arrived.
    /// </summary>
    public delegate void OnAllDefinitionsDownloadedDelegate();
}
