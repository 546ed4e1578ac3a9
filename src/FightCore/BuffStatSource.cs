/*
 * Buff stat source, with None as the default 0, followed by Caster and Target.
 */
namespace DalleMex.FightCore
{
	public enum BuffStatSource
	{
		None,
		Caster,
		Target
	}
}
