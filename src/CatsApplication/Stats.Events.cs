using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    public partial class Stats
    {
        /// <summary>
        /// Toggles the stats overlay.
        /// </summary>
        public struct OpenRequestedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the main scene has started; it ends the start-up timing.
        /// </summary>
        public struct MainSceneStartedEvent : IEvent
        {
        }
    }
}
