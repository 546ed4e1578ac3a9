/*
 * Buff spread modes, with None at value 0, so the default means None.
 */
namespace DalleMex.FightCore
{
	public enum BuffDistribution
	{
		None,
		All,
		OneRandom,
		Random
	}
}
