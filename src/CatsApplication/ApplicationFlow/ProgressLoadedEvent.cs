using DalleMex.Common;

namespace DalleMex.CatsApplication.ApplicationFlow
{
    /// <summary>
    /// Raised once the player's progress has been loaded and parsed.
    /// </summary>
    public struct ProgressLoadedEvent : IEvent
    {
    }
}
