namespace DalleMex.Presentation
{
    /// <summary>
    /// Formatted messages for the project log.
    /// </summary>
    public static class LogWrapper
    {
        public static void Error(string format, params object[] args)
        {
            Log.Error(string.Format(format, args));
        }
    }
}
