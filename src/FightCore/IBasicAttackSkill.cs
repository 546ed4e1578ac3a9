/*
 * Extends ISkill with a cooldown reset, readiness and finish flags, a targeting mode and a target.
 */
namespace DalleMex.FightCore
{
	public interface IBasicAttackSkill : ISkill
	{
		void ResetCooldown();
		bool IsReady {
			get;
		}
		bool IsFinished {
			get;
		}
		Targeting Targeting { get; }
		Target Target { get; }
	}
}
