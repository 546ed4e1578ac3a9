/*
 * Same nine members and implicit values as ValueSource, with None at 0.
 */
namespace DalleMex.FightCore
{
	public enum BuffValueSource
	{
		None,
		BuffValue,
		Stat,
		DamageDone,
		DamageDoneCumulative,
		HealingDone,
		HealingDoneCumulative,
		TotalDamageDone,
		TotalHealingDone
	}
}
