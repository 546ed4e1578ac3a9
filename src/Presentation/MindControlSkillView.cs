/*
 * Shows the receiving effect on each target whenever this view's skill is used.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class MindControlSkillView : SkillView
    {
        public FightEffect ReceivingEffectPrefab;

        /// <summary>
        /// Only forwards to the base initialisation.
        /// </summary>
        public override void Init(UnitView unitView, Skill skill)
        {
            base.Init(unitView, skill);
        }

        protected override void OnSkillUsed(Unit target)
        {
            base.OnSkillUsed(target);
            ShowEffectOnUnit(target, ReceivingEffectPrefab);
        }
    }
}
