using DalleMex.Common;

namespace DalleMex.CatsApplication.ApplicationFlow
{
    /// <summary>
    /// Asks the Main, Game and Multiplayer contexts to start.
    /// </summary>
    public struct StartMainAndGameContextRequestedEvent : IEvent
    {
    }
}
