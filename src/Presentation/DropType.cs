/*
 * Drop outcomes; None is the zero default, followed by Fill and Swap.
 */
namespace DalleMex.Presentation{	public enum DropType
	{
		None,
		Fill,
		Swap
	}
}
