/*
 * Request to dispose the fight background of the given core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct DisposeFightBackgroundRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
