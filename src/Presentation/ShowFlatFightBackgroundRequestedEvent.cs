/*
 * Request to show flat fight backgrounds from an array of ids, with no loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct ShowFlatFightBackgroundRequestedEvent : IEvent
	{
		public string[] BackgroundIds;
	}
}
