/*
 * Target modifiers, with None as the default 0 and SameElement last at 4.
 */
namespace DalleMex.FightCore
{
	public enum TargetModifier
	{
		None,
		One,
		All,
		RandomOne,
		SameElement
	}
}
