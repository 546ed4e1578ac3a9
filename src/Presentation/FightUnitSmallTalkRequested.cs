/*
 * Request to show timed text over a specific unit view instead of a slot.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightUnitSmallTalkRequested : IEvent
	{
		public CoreLoop CoreLoop;
		public UnitView UnitView;
		public string Text;
		public float Duration;
	}
}
