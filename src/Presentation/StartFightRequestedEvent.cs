/*
 * Request to start a fight in the given core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct StartFightRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
