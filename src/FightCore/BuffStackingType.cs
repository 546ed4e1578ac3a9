/*
 * Stacking rules; Override is value 0, so default(BuffStackingType) is Override.
 */
namespace DalleMex.FightCore
{
	public enum BuffStackingType
	{
		Override,
		OverrideIfStronger,
		Stack,
		StackWithLimit,
		StackWithLimitThenOverrideWeakest
	}
}
