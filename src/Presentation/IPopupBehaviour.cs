/*
 * Popup contract that opens from an UnknownPopupProperties value.
 */
namespace DalleMex.Presentation
{
	public interface IPopupBehaviour
	{
		void OpenWithUnknownProperties(UnknownPopupProperties properties);
	}
}
