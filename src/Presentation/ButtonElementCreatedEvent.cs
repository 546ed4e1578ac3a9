/*
 * Event naming a created button element and the scene it belongs to.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct ButtonElementCreatedEvent : IEvent
	{
		public string Name;
		public string Scene;
	}
}
