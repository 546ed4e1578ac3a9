/*
 * Priority options in four runs: distance and stat orders 0 to 9, professions 10 to 13, elements
 * 14 to 18, and ElementalAdvantage 19; there is no None, so the default is Nearest.
 */
namespace DalleMex.FightCore
{
	public enum TargetingPriority
	{
		Nearest,
		Farthest,
		HighestHp,
		HighestArmor,
		HighestDps,
		HighestRelativeHp,
		LowestHp,
		LowestArmor,
		LowestDps,
		LowestRelativeHp,

		Warrior,
		Ranger,
		Mage,
		Support,

		Sun,
		Moon,
		Fire,
		Water,
		Metal,

		ElementalAdvantage
	}
}
