namespace DalleMex.Pooler
{
    /// <summary>
    /// An object that pools its own parts in the id pool that created it.
    /// </summary>
    public interface IIdDependencePool
    {
        void SetDependenciesPooler(IdPoolStream pooler);
    }
}
