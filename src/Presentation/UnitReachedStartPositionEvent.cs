/*
 * Event saying one unit view reached its start position in a loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct UnitReachedStartPositionEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public UnitView UnitView;
	}
}
