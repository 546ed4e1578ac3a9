/*
 * Popup lifecycle states; Unactive is zero, so it is the default value.
 */
namespace DalleMex.Presentation{	public enum PopupState
	{
		Unactive,
		Active,
		Opening,
		Closing
	}
}
