/*
 * Extends ISkill with readiness, finish, targeting and target, but has no cooldown reset, unlike
 * IBasicAttackSkill.
 */
namespace DalleMex.FightCore
{
	public interface ISpecialSkill : ISkill
	{

		bool IsReady { get; }

		bool IsFinished { get; }
		Targeting Targeting { get; }
		Target Target { get; }
	}
}
