namespace DalleMex.Libraries.Logging
{
    /// <summary>
    /// The level of a writer. Each level holds the bits of the levels below it, so a Debug writer
    /// also takes warnings and errors. ERROR is the same level as Error.
    /// </summary>
    [System.Flags]
    public enum LogLevel
    {
        None = 0,
        Error = 1,
        ERROR = Error,
        Warning = Error | 2,
        Debug = Warning | 4
    }
}
