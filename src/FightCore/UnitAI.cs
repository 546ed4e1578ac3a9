/*
 * Base AI with empty Init, Update and ForceSkillUse hooks. Unit holds a DoubleSkillAI through this
 * type, calls Init from Unit.Init and calls Update every tick while alive.
 */
namespace DalleMex.FightCore
{
    public class UnitAI
    {
        public readonly TargetingPriorityList Targeting = new TargetingPriorityList();

        public Unit Target { get; protected set; }

        public Unit Unit;

        public virtual void Init()
        {
        }

        public virtual void Update(double deltaTime)
        {
        }

        public virtual void ForceSkillUse(string skillId, Unit target)
        {
        }
    }
}
