namespace DalleMex.FightCore
{
	/// <summary>
	/// Has the same members as BuffValueSource.
	/// </summary>
	public enum ValueSource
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
