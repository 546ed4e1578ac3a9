/*
 * Request to enable full-screen clicking in a loop, with a Signal for the click.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct EnableFullScreenClickRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public Signal SignalClicked;
	}
}
