/*
 * Reward event carrying the Reward, the related unit view, and whether it can be added.
 */
namespace DalleMex.Presentation
{
	using Common;
	using Game;

	public struct OnRewardEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public Reward Reward;
		public UnitView UnitView;
		public bool CanAddReward;
	}
}
