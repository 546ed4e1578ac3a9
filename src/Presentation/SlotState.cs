/*
 * Slot lock states; Unlocked is zero and therefore the default value.
 */
namespace DalleMex.Presentation{	public enum SlotState
	{
		Unlocked,
		Locked
	}
}
