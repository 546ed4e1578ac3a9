/*
 * Event for a finished popup close, identified by its Popup id.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnPopupCloseCompletedEvent : IEvent
	{
		public Popup PopupId;
	}
}
