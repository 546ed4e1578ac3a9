/*
 * Same four member names as Targeting, each with the same implicit value.
 */
namespace DalleMex.FightCore
{
	public enum BuffTargeting
	{
		None,
		Nearest,
		HighestDps,
		LowestHpPercentage
	}
}
