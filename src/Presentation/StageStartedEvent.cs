/*
 * Event for a started stage, carrying only its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct StageStartedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
