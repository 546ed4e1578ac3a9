/*
 * Targeting modes None, Nearest, HighestDps and LowestHpPercentage, numbered 0 to 3.
 */
namespace DalleMex.FightCore
{
	public enum Targeting
	{
		None,
		Nearest,
		HighestDps,
		LowestHpPercentage
	}
}
