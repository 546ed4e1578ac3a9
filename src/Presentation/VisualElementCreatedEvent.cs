/*
 * Event naming a created visual element and the scene it belongs to.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct VisualElementCreatedEvent : IEvent
	{
		public string Name;
		public string Scene;
	}
}
