namespace DalleMex.CatsApplication
{
    /// <summary>
    /// One sheet has arrived: its id and its JSON text.
    /// </summary>
    public delegate void OnDefinitionDownloadedDelegate(string definitionName, string data);
}
