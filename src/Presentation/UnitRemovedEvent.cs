/*
 * Event saying a unit view was removed, carrying its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct UnitRemovedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public UnitView UnitView;
	}
}
