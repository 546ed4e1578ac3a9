/*
 * Request to unlock the button with this name in the named scene.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct UnlockButtonRequestedEvent : IEvent
	{
		public string Name;
		public string Scene;
	}
}
