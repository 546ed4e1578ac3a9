/*
 * Event for a completed loop close, carrying only the core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnLoopCloseCompletedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
