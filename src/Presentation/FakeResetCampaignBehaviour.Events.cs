using DalleMex.Common;

namespace DalleMex.Presentation
{
    public partial class FakeResetCampaignBehaviour
    {
        /// <summary>
        /// Asks the tutorial reset campaign screen to show.
        /// </summary>
        public struct OnResetFakeCampaignShowRequestedEvent : IEvent
        {
        }
    }
}
