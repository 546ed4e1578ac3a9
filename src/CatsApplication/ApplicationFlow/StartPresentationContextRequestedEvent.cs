using DalleMex.Common;

namespace DalleMex.CatsApplication.ApplicationFlow
{
    /// <summary>
    /// Asks the Presentation context to start.
    /// </summary>
    public struct StartPresentationContextRequestedEvent : IEvent
    {
    }
}
