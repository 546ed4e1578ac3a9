namespace DalleMex.Pooler
{
    /// <summary>
    /// A pool keyed by the type of the prefab.
    /// </summary>
    public interface ITypePooler
    {
        T Acquire<T>(T prefab) where T : UnityEngine.Object;

        void Return<T>(T instance) where T : UnityEngine.Object;
    }
}
