/*
 * Target kinds; the member Target.Target, value 1, shares the enum's own name.
 */
namespace DalleMex.FightCore
{
	public enum Target
	{
		None,
		Target,
		Self,
		Friend,
		Enemy
	}
}
