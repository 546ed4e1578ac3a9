using DalleMex.Common;

namespace DalleMex.Presentation
{
    public partial class CityNotificationsBehaviour
    {
        /// <summary>
        /// Asks to hide the campaign squad badge.
        /// </summary>
        public struct HideCampaignSquadNotificationEvent : IEvent
        {
        }

        /// <summary>
        /// Asks to hide the campaign reset badge.
        /// </summary>
        public struct HideResetNotificationEvent : IEvent
        {
        }

        /// <summary>
        /// Asks to hide the free market refresh badge.
        /// </summary>
        public struct HideRefreshMarketNotificationEvent : IEvent
        {
        }
    }
}
