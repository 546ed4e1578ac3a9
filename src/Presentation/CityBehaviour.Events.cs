using DalleMex.Common;

namespace DalleMex.Presentation
{
    public partial class CityBehaviour
    {
        /// <summary>
        /// Raised when the city shows, so the HUD and the currency bar show with it.
        /// </summary>
        public struct ShowHudEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the city hides, so the HUD hides with it.
        /// </summary>
        public struct HideHudEvent : IEvent
        {
        }

        /// <summary>
        /// Asks the city to show.
        /// </summary>
        public struct ShowCityRequestedEvent : IEvent
        {
        }

        /// <summary>
        /// Asks the city to hide.
        /// </summary>
        public struct HideCityRequestedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the city has zoomed back out of a location.
        /// </summary>
        public struct OnLocationZoomOutCompletedEvent : IEvent
        {
        }
    }
}
