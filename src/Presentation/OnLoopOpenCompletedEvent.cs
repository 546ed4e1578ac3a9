/*
 * Event for a completed loop open, carrying only the core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnLoopOpenCompletedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
