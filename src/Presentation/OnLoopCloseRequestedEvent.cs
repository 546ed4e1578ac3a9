/*
 * Request to close a loop, carrying only the core loop concerned.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnLoopCloseRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
