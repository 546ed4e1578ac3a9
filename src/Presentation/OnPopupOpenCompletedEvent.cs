/*
 * Event saying the popup identified by PopupId finished opening.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnPopupOpenCompletedEvent : IEvent
	{
		public Popup PopupId;
	}
}
