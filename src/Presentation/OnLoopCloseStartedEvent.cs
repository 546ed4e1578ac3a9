/*
 * Event saying a loop started closing, carrying only the core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnLoopCloseStartedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
