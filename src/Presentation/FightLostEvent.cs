/*
 * Event for a lost fight, carrying only its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightLostEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
