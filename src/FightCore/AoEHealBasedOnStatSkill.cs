/*
 * Heals units in an area by a coefficient times one of the owner's stats. AddToUnit initialises
 * the AoEComponent and subscribes to both of its events. Each UnitHit heals that unit and reports
 * the heal singly and as a one-unit cumulative entry. Finished is forwarded to an empty virtual
 * hook that subclasses can override.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class AoEHealBasedOnStatSkill : SpecialSkill
    {
        private AoEHealBasedOnStatSkillData _data;

        private StatName _statForHeal;

        /// <summary>
        /// Every healed unit is appended here; this class never clears it.
        /// </summary>
        protected List<Unit> HitTargets = new List<Unit>();

        private readonly AoEComponent _aoeComponent = new AoEComponent();

        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as AoEHealBasedOnStatSkillData;

            _statForHeal = _data.StatForValue.ToEnum<StatName>();
        }

        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);
            _aoeComponent.Init(Unit, _data.NumberOfLines, _data.AoERange, _data.AoECenter.ToEnum<AoECenter>());

            _aoeComponent.UnitHit += AoEComponentOnUnitHit;
            _aoeComponent.Finished += AoEComponentOnFinished;
        }

        private void AoEComponentOnFinished(object sender, EventArgs e)
        {
            OnFinished();
        }

        private void AoEComponentOnUnitHit(object sender, AoEComponent.UnitHitEventArgs e)
        {
            OnUnitHit(e.Unit);
        }

        protected override void Execute(Unit target)
        {
            base.Execute(target);
            _aoeComponent.Execute(target);
        }

        protected virtual void OnUnitHit(Unit unit)
        {
            var statVal = Unit.GetTotalStatValue(_statForHeal);
            // Example: a coefficient of 0.5 and a stat of 200 request a heal of 100.
            var val = _data.ValueCoef * statVal;

            var healingResult = unit.Heal(null, this, val);

            OnHealingDealt(healingResult);
            // Each heal counts as its own cumulative entry with a count of one, unlike the damage
            // skill, which reports once per Execute.
            OnHealingDealtCumulative(healingResult, 1);

            HitTargets.Add(unit);
        }

        protected virtual void OnFinished()
        {
        }
    }
}
