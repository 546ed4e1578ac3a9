/*
 * Request for the unit at a squad slot index on the left or right team.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct RequestUnitInSlotEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public bool IsLeftTeam;
		public int SquadSlotIndex;
	}
}
