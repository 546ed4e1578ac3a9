/*
 * Request to end the fight running in the given core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightEndRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
