/*
 * Event for a started fight, carrying the Fight and its core loop.
 */
namespace DalleMex.Presentation
{
	using FightCore;
	using Common;

	public struct FightStartedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public Fight Fight;
	}
}
