/*
 * Event signalling exit from the fight state, carrying only the core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightStateExitEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
