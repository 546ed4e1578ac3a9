/*
 * Request to refresh stage info for the given core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct UpdateStageInfoRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
