/*
 * Deals area damage scaled by one of the owner's stats. AddToUnit sets up an AoEComponent around
 * the owner and listens to its UnitHit event, which routes each affected unit to DamageUnit.
 * Execute clears the hit list, starts a fresh total, runs the component, and then reports the
 * merged result and the count of recorded hits once.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class AoEDamageBasedOnStatSkill : SpecialSkill
    {
        private AoEDamageBasedOnStatSkillData _data;

        private StatName _statForDamage;

        private DamageResult _totalDamageResult;
        /// <summary>
        /// Units successfully damaged in the latest Execute; subclasses read it after calling
        /// base.Execute.
        /// </summary>
        protected List<Unit> HitTargets = new List<Unit>();

        private readonly AoEComponent _aoEComponent = new AoEComponent();

        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as AoEDamageBasedOnStatSkillData;

            if (_data == null)
            {
                throw new Exception("AoEDamageBasedOnStatSkill.SetData wrong data: " + data);
            }

            _statForDamage = _data.StatForValue.ToEnum<StatName>();
        }

        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);
            // Relies on Unit, which base.AddToUnit sets, so it must come after that call.
            _aoEComponent.Init(Unit, _data.NumberOfLines, _data.AoERange, _data.AoECenter.ToEnum<AoECenter>());

            _aoEComponent.UnitHit += AoEComponentOnUnitHit;
        }

        protected override void Execute(Unit target)
        {
            base.Execute(target);

            HitTargets.Clear();
            _totalDamageResult = new DamageResult();
            _aoEComponent.Execute(target);
            OnDamageDealtCumulative(_totalDamageResult, HitTargets.Count);
        }

        private void AoEComponentOnUnitHit(object sender, AoEComponent.UnitHitEventArgs e)
        {
            DamageUnit(e.Unit);
        }

        protected virtual void DamageUnit(Unit unit)
        {
            // Damage is ValueCoef times the owner's total stat; e.g. a coefficient of 1.5 and a
            // stat of 40 request 60 damage.
            var statVal = Unit.GetTotalStatValue(_statForDamage);
            var val = _data.ValueCoef * statVal;

            var damageResult = unit.Damage(null, this, val, DamageParameters.GetDefault());

            // Dodged, missed or already-dead targets are kept out of the per-hit report, the total
            // and HitTargets.
            if (damageResult.IsDodge || damageResult.IsMiss || damageResult.IsTargetAlreadyDead)
            {
                return;
            }

            OnDamageDealt(damageResult);
            _totalDamageResult = _totalDamageResult.Merge(damageResult);

            HitTargets.Add(unit);
        }
    }
}
