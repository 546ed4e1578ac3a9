using DalleMex.Common;

namespace DalleMex.CatsApplication.ApplicationFlow
{
    /// <summary>
    /// Raised when the preloader screen has started and is visible.
    /// </summary>
    public struct PreloaderBehaviourStartedEvent : IEvent
    {
    }
}
