namespace DalleMex.Pooler
{
    /// <summary>
    /// An object that pools its own parts in the type pool that created it.
    /// </summary>
    public interface ITypeDependencePool
    {
        void SetDependenciesPooler(TypePoolStream pooler);
    }
}
