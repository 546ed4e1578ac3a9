namespace DalleMex.Pooler
{
    /// <summary>
    /// A pool keyed by an id that the caller gives.
    /// </summary>
    public interface IIdPooler
    {
        T Acquire<T>(T prefab, string id) where T : UnityEngine.Object;

        void Return<T>(T instance, string id) where T : UnityEngine.Object;
    }
}
