namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// Server error codes that the client acts on.
    /// </summary>
    public enum ErrorCodes
    {
        Version_Outdated = 3
    }
}
