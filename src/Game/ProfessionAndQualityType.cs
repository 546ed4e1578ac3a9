/*
 * Game ProfessionType runs 0 to 4; QualityType skips 2, so Rare is 3.
 */
using DalleMex.FightCore;

namespace DalleMex.Game
{
	public enum ProfessionType
	{
		None = 0,
		Warrior = 1,
		Ranger = 2,
		Mage = 3,
		Support = 4,
	}
	public enum QualityType
	{
		Default=0,Common = 1, Rare = 3, Epic = 4, Legendary = 5
	}
}
