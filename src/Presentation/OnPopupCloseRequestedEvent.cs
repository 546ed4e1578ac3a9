/*
 * Request to close the popup identified by PopupId, with no core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnPopupCloseRequestedEvent : IEvent
	{
		public Popup PopupId;
	}
}
