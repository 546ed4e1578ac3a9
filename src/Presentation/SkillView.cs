/*
 * Base view that ties a pooled presentation object to one Skill and its Unit and reacts when that
 * skill is used. Init caches the unit view, fight behaviour and effects pool and subscribes to the
 * fight's skill-used event. The handler keeps only this view's own skill and calls OnSkillUsed,
 * which subclasses override. ShowEffectOnUnit acquires a pooled effect by prefab name and attaches
 * it to the unit's view.
 */
using DalleMex.FightCore;
using DalleMex.Pooler;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class SkillView : Behaviour, IPoolState
    {
        public Unit Unit { get; private set; }
        public Skill Skill { get; private set; }
        public UnitView UnitView { get; private set; }
        public FightBaseBehaviour FightBaseBehaviour { get; private set; }
        public FightEffectsPool FightEffectsPool { get; private set; }

        public virtual void Init(UnitView unitView, Skill skill)
        {
            FightEffectsPool = PresentationContext.Pools.FightEffectsPool;
            UnitView = unitView;
            Skill = skill;
            // Unit is taken from the skill, not from the unit view, so the skill must already
            // belong to a unit.
            Unit = Skill.Unit;
            FightBaseBehaviour = UnitView.FightBehaviour;

            Unit.Fight.Events.UnitUsedSkill.Add(OnUnitUsedSkillInternal);
        }

        private void OnUnitUsedSkillInternal(Unit unit, Skill skill, Unit target)
        {
            if (skill != Skill)
            {
                return;
            }

            OnSkillUsed(target);
        }

        protected virtual void OnSkillUsed(Unit target)
        {
        }

        /// <summary>
        /// Returns the attached effect, or null with a warning when no prefab is set.
        /// </summary>
        protected FightEffect ShowEffectOnUnit(Unit unit, FightEffect fightEffectPrefab)
        {
            if (fightEffectPrefab == null)
            {
                Log.Warning($"SkillView - missing fight effect on {this}");
                return null;
            }

            var unitView = FightBaseBehaviour.GetUnitView(unit);

            var receivingEffect = FightEffectsPool.Acquire(fightEffectPrefab.name);

            receivingEffect.AddToUnitView(unitView);

            return receivingEffect;
        }

        public virtual void OnAcquiredPooler()
        {
        }

        public virtual void OnReturnedPooler()
        {
            UnitView = null;
            Skill = null;
        }
    }
}
