using DalleMex.Common;

namespace DalleMex.Presentation
{
    public partial class ResetCampaignBehaviour
    {
        /// <summary>
        /// Asks the reset campaign screen to show.
        /// </summary>
        public struct OnResetCampaignShowRequestedEvent : IEvent
        {
        }
    }
}
