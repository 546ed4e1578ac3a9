namespace DalleMex.Presentation
{
    /// <summary>
    /// The three layers of a guild emblem, named as the emblem definitions' type column.
    /// </summary>
    public enum EmblemType
    {
        symbol,
        border,
        background
    }
}
