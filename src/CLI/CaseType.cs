namespace DalleMex.CLI
{
    /// <summary>
    /// How separated argument names are recased to field names.
    /// </summary>
    public enum CaseType
    {
        Camel,
        Pascal
    }
}
