namespace DalleMex.CatsApplication
{
    /// <summary>
    /// How soon a backend request is wanted.
    /// </summary>
    public static class TaskPriority
    {
        public const int Immediate = 0;
    }
}
