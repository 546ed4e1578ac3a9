/*
 * Event for an ended fight, carrying the Fight, its FightData and the core loop.
 */
namespace DalleMex.Presentation
{
	using FightCore;
	using Common;

	public struct FightEndedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public Fight Fight;
		public FightData FightData;
	}
}
