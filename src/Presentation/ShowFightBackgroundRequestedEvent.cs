/*
 * Request to show the fight background identified by BackgroundId in a loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct ShowFightBackgroundRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public string BackgroundId;
	}
}
