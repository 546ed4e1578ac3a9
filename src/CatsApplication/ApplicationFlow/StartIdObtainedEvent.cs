using DalleMex.Common;

namespace DalleMex.CatsApplication.ApplicationFlow
{
    /// <summary>
    /// Carries the start profile id read from the loaded progress (0 for a new player).
    /// </summary>
    public struct StartIdObtainedEvent : IEvent
    {
        public int StartId;
    }
}
