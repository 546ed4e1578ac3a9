/*
 * Shows the receiving effect on the target each time this view's skill is used.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class TriggerStealStatSkillView : SkillView
    {
        public FightEffect ReceivingEffectPrefab;

        protected override void OnSkillUsed(Unit target)
        {
            base.OnSkillUsed(target);
            ShowEffectOnUnit(target, ReceivingEffectPrefab);
        }
    }
}
