/*
 * Area-center choices relative to a target, with None as the default value 0.
 */
namespace DalleMex.FightCore
{
	public enum AoECenter
	{
		None,
		BehindTarget,
		OnTarget,
		BeforeTarget
	}
}
