namespace DalleMex.CatsApplication
{
    /// <summary>
    /// How soon a backend request is wanted.
    /// </summary>
    public enum TaskPriority
    {
        Immediate = 0
    }
}
