/*
 * Event saying the popup identified by PopupId started closing.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnPopupCloseStartedEvent : IEvent
	{
		public Popup PopupId;
	}
}
