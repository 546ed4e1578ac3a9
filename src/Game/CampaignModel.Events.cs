using DalleMex.Common;

namespace DalleMex.Game
{
	public partial class CampaignModel
	{
		/// <summary>
		/// The campaign squad was set or changed.
		/// </summary>
		public struct OnApplySquadEvent : IEvent
		{
		}

		/// <summary>
		/// The boss stage of the current reset was started.
		/// </summary>
		public struct BossStageActivatedEvent : IEvent
		{
		}
	}
}
