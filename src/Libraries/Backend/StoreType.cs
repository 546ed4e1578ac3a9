namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// The store the client was installed from, parsed from the settings' Store name and sent by
    /// name.
    /// </summary>
    public enum StoreType
    {
        None,
        GooglePlay,
        Amazon,
        AppleStore
    }
}
