/*
 * Event, tied to a core loop, saying all units reached start positions.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct AllUnitsReachedStartPositionsEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
