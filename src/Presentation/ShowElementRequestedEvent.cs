/*
 * Request to show the element with this name in the named scene.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct ShowElementRequestedEvent : IEvent
	{
		public string Name;
		public string Scene;
	}
}
