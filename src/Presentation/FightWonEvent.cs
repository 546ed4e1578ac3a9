/*
 * Event for a won fight, carrying only its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightWonEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
