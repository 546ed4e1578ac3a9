/*
 * Event saying a unit view was spawned, carrying its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct UnitSpawnedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public UnitView UnitView;
	}
}
