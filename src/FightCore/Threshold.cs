/*
 * HP is an alias for HealthUnderPercentage, and both names mean value 0.
 */
namespace DalleMex.FightCore
{
	public enum Threshold
	{
		HealthUnderPercentage,
		HP = HealthUnderPercentage
	}
}
