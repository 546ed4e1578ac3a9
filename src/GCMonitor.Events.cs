using DalleMex.Common;

public partial class GCMonitor
{
    /// <summary>
    /// Raised when the sampled managed memory fell, taken as a garbage collection.
    /// </summary>
    public struct GarbageCollectedEvent : IEvent
    {
    }

    /// <summary>
    /// Raised after a collection was run on purpose, so it is not reported again.
    /// </summary>
    public struct ManualGarbageCollectedEvent : IEvent
    {
    }
}
