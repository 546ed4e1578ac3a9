namespace DalleMex.Pooler
{
    /// <summary>
    /// How a pooled object is hidden while it waits: moved out of view (Position) or deactivated
    /// (Activation). Single and Batch leave it as it is.
    /// </summary>
    public enum PoolMode
    {
        Single,
        Position,
        Activation,
        Batch
    }
}
