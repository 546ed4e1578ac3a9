/*
 * Profession names with implicit values 0 to 4, the same numbers DalleMex.Game.ProfessionType
 * gives explicitly.
 */
namespace DalleMex.FightCore
{
	public enum ProfessionType
	{
		None,
		Warrior,
		Ranger,
		Mage,
		Support
	}
}
