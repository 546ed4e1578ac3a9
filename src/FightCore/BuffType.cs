/*
 * Buff kinds; Buff is value 0, so it is the default.
 */
namespace DalleMex.FightCore
{
	public enum BuffType
	{
		Buff,
		PassiveSkill,
		Aura,

		Stun,
		Taunt,

		Freeze,
		Silence,
		Fear,
		Root,

		Blind
	}
}
