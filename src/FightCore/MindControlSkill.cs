/*
 * Puts a target under the caster's mind control by recording the caster and a release distance,
 * turning the target to face the caster and setting it moving. DoubleSkillAI frees the target once
 * it passes that distance.
 */
namespace DalleMex.FightCore {
    public class MindControlSkill : SpecialSkill {
        private MindControlSkillData _data;

        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as MindControlSkillData;
        }

        protected override void Execute(Unit target) {
            base.Execute(target);
            MindControlUnit(target);
        }

        protected virtual void MindControlUnit(Unit unit) {
            unit.Status.MindControlledBy = Unit;
            unit.Status.MindControlledDistance = _data.Distance;
            unit.Mover.FaceUnit(Unit);
            unit.Mover.IsMoving = true;
        }
    }

    public class MindControlSkillData : SpecialSkillData {
        public double Distance;
    }
}
