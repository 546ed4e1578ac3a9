namespace DalleMex.Common
{
    /// <summary>
    /// Handlers of a higher priority run first; handlers of one priority run in the order they
    /// registered. NORMAL and DEFAULT are Normal, BEFORE_NORMAL is AboveNormal, HIGH is High.
    /// </summary>
    public enum HandlerPriority
    {
        Low = -1,
        Normal = 0,
        NORMAL = Normal,
        DEFAULT = Normal,
        AboveNormal = 1,
        BEFORE_NORMAL = AboveNormal,
        High = 2,
        HIGH = High,
        first = 3
    }
}
