/*
 * Outcome of a drop: its DropType, the dropped content as an object, and the slot.
 */
namespace DalleMex.Presentation
{
	public struct DropResult
	{
		public DropType Result;
		public object Content;
		public Slot Slot;
	}
}
