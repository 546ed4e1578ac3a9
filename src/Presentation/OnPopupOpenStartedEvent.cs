/*
 * Event saying the popup identified by PopupId started opening.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnPopupOpenStartedEvent : IEvent
	{
		public Popup PopupId;
	}
}
