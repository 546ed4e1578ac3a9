/*
 * When its skill is used, shows one effect on the target and another on the casting unit; a
 * missing prefab only logs a warning.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class ReturnDamageSkillView : SkillView
    {
        public FightEffect ReceivingEffectPrefab;
        public FightEffect CasterEffectPrefab;

        private ReturnDamageSkill _skill;

        public override void Init(UnitView unitView, Skill skill)
        {
            base.Init(unitView, skill);
            _skill = skill as ReturnDamageSkill;
        }

        protected override void OnSkillUsed(Unit target)
        {
            base.OnSkillUsed(target);
            ShowEffectOnUnit(target, ReceivingEffectPrefab);
            ShowEffectOnUnit(Unit, CasterEffectPrefab);
        }
    }
}
