/*
 * Trigger event kinds numbered implicitly, from None at 0 and Start at 1 to NonCritDamageReceived
 * at 19.
 */
namespace DalleMex.FightCore
{
	public enum Trigger
	{
		None,
		Start,
		DamageDealt,
		DamageDealtCumulative,
		DamageReceived,
		HealingDealt,
		HealingDealtCumulative,
		HealingReceived,
		UnitDeath,
		/// <summary>
		/// This member is 9 here but Threshold.HealthUnderPercentage is 0, so an integer cast
		/// between the two enums does not carry the name across.
		/// </summary>
		HealthUnderPercentage,
		MissDealt,
		MissReceived,
		Closer,
		CriticalHitDealt,
		CriticalHitReceived,
		BuffReceived,
		DodgeDealt,
		DodgeReceived,
		NonCritDamageDealt,
		NonCritDamageReceived
	}
}
