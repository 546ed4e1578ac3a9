/*
 * Implemented by anything that exposes a single read-only Stats value.
 */
namespace DalleMex.FightCore
{
	public interface IStats
	{
		Stats Stats { get; }
	}
}
