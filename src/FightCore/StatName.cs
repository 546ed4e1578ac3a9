/*
 * Stat identifiers numbered implicitly from None = 0 in declared order; the blank lines only group
 * them visually.
 */
namespace DalleMex.FightCore
{
	public enum StatName
	{
		None,
		Dps,
		Hp,
		MaxHp,
		RelativeHp,
		Armor,
		AtkSpeed,
		CritChance,
		MoveSpeed,
		DodgeChance,
		CCResist,
		HitChance,
		CritDamage,
		SkillDamage,
		TrueDamage,

		/// <summary>
		/// Values continue without gaps across the groups: Dps is 1, TrueDamage is 14 and this
		/// member is 15, so inserting a name anywhere shifts every later value.
		/// </summary>
		RecievedDamageCoef,
		RecievedFireDamageCoef,
		RecievedWaterDamageCoef,
		RecievedMetalDamageCoef,
		RecievedSunDamageCoef,
		RecievedMoonDamageCoef,
		BonusDamageAgainstFire,
		BonusDamageAgainstWater,
		BonusDamageAgainstMetal,
		BonusDamageAgainstSun,
		BonusDamageAgainstMoon,
		AdvanceCoef,

		Range,
		Shield,

		EnergyPerBasicAttack,
		Cooldown,
		CooldownMax,
		Energy,
		EnergyMax,
		ActionTime,
		FinishTime,

		EnergyOnHit,

		DamageDone,
		DamageDoneCumulative,
		HealingDone,
		HealingDoneCumulative,
		TotalDamageDone,
		TotalHealingDone,

		BuffValueCoef
	}
}
