/*
 * Event raised for a background click, carrying only its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct BgClickEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
