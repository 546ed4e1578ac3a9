/*
 * Item icon modes; None is the zero default, and Disassemble is the only other mode.
 */
namespace DalleMex.Presentation{	public enum ItemIconType
	{
		None,
		Disassemble
	}
}
