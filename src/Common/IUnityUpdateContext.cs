namespace DalleMex.Common
{
    /// <summary>
    /// Something ticked once a frame by its host behaviour.
    /// </summary>
    public interface IUnityUpdateContext
    {
        void TickUpdate();
    }
}
