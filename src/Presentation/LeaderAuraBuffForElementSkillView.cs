/*
 * Shows its receiving effect on the caster as soon as the view initialises, placing it at the
 * unit's pivot.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class LeaderAuraBuffForElementSkillView : SkillView
    {
        public FightEffect ReceivingEffectPrefab;

        public override void Init(UnitView unitView, Skill skill)
        {
            base.Init(unitView, skill);

            var effect = ShowEffectOnUnit(Unit, ReceivingEffectPrefab);

            // ShowEffectOnUnit returns null when no prefab is set.
            if (effect != null)
            {
                effect.transform.position = unitView.GetPivotTransform().position;
            }
        }
    }
}
