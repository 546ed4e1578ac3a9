namespace DalleMex.Pooler
{
    /// <summary>
    /// Told when a pool hands the object out and when it takes it back.
    /// </summary>
    public interface IPoolState
    {
        void OnAcquiredPooler();

        void OnReturnedPooler();
    }
}
