/*
 * Event for an ended stage, carrying only its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct StageEndedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
