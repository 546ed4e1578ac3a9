/*
 * Background press-down event, carrying only the core loop it belongs to.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct BgDownEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
