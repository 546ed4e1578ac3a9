using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// The on-screen log console shown by ConsoleBehaviour.
    /// </summary>
    public static class DeviceConsole
    {
        /// <summary>
        /// Toggles the console's visibility.
        /// </summary>
        public struct OpenRequestedEvent : IEvent
        {
        }
    }
}
