/*
 * Background release event, carrying only the core loop it belongs to.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct BgUpEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
