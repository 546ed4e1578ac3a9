using DalleMex.Common;

namespace DalleMex.Preloader
{
    public partial class LoadProgressFromBackend
    {
        /// <summary>
        /// Raised when every part of the initial data has loaded.
        /// </summary>
        public struct OnAllLoadedEvent : IEvent
        {
        }
    }
}
