/*
 * Request to hide the element with this name in the named scene.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct HideElementRequestedEvent : IEvent
	{
		public string Name;
		public string Scene;
	}
}
