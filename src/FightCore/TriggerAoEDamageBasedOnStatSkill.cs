/*
 * Passive skill that deals stat-scaled area damage whenever its trigger fires. SetData subscribes
 * to the AoEComponent's events, AddToUnit initialises the AoE around the owner and the
 * TriggerComponent from the data, and Update advances the trigger each frame. A trigger clears the
 * hit list, calls Use on the trigger target, starts a new total and runs the AoE. Each hit unit is
 * damaged, and Finished reports the merged result and hit count once.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class TriggerAoEDamageBasedOnStatSkill : Skill, IPassiveSkill
    {
        private TriggerAoEDamageBasedOnStatSkillData _data;

        private StatName _statForDamage;

        private DamageResult _totalDamageResult;
        private readonly List<Unit> _hitTargets = new List<Unit>();

        private readonly AoEComponent _aoEComponent = new AoEComponent();
        private readonly TriggerComponent _triggerComponent = new TriggerComponent();

        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as TriggerAoEDamageBasedOnStatSkillData;

            if (_data == null)
            {
                throw new Exception("AoEDamageBasedOnStatSkill.SetData wrong data: " + data);
            }

            _statForDamage = _data.StatForValue.ToEnum<StatName>();
            // The handlers are attached in SetData, so each SetData call adds them once more.
            _aoEComponent.UnitHit += AoEComponentOnUnitHit;
            _aoEComponent.Finished += AoEComponentOnFinished;
        }

        /// <summary>
        /// The AoE and trigger components need the owner unit, so they are set up here.
        /// </summary>
        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);
            // Needs Unit from base.AddToUnit, hence the order.
            _aoEComponent.Init(Unit, _data.NumberOfLines, _data.AoERange, _data.AoECenter.ToEnum<AoECenter>());

            // Status fields are comma-separated lists turned into sets; the other string fields
            // are enum names.
            var triggerData = new TriggerData
            {
                _trigger = _data.Trigger.ToEnum<Trigger>(),
                _triggerDelay = _data.TriggerDelay,
                _triggerLimit = _data.TriggerLimit,
                _triggerSkillType = _data.TriggerSkillType.ToEnum<TriggerSkillType>(),
                _triggerTarget = _data.TriggerTarget.ToEnum<TriggerTarget>(),
                _triggerSource = _data.TriggerSource.ToEnum<TriggerSource>(),
                _triggerTargetStatus = _data.TriggerTargetStatus.GetHashSetFromCommaString<TriggerStatus>(),
                _triggerSourceStatus = _data.TriggerSourceStatus.GetHashSetFromCommaString<TriggerStatus>(),
                _triggerValue = _data.TriggerValue
            };
            _triggerComponent.Triggered += TriggerComponentOnTriggered;
            _triggerComponent.Init(this, triggerData);
        }

        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);
            // The trigger component gets elapsed time only through this call.
            _triggerComponent.Update(deltaTime);
        }

        private void TriggerComponentOnTriggered(object sender, TriggerComponent.TriggeredEventArgs e)
        {
            _hitTargets.Clear();
            Use(e.Target);
            // A fresh total right before the AoE run, so Finished reports only hits from this
            // trigger.
            _totalDamageResult = new DamageResult();
            _aoEComponent.Execute(e.Target);
        }

        private void AoEComponentOnFinished(object sender, EventArgs e)
        {
            // Reports the total and count gathered since the last trigger.
            OnDamageDealtCumulative(_totalDamageResult, _hitTargets.Count);
        }

        private void AoEComponentOnUnitHit(object sender, AoEComponent.UnitHitEventArgs e)
        {
            DamageUnit(e.Unit);
        }

        protected virtual void DamageUnit(Unit unit)
        {
            var statVal = Unit.GetTotalStatValue(_statForDamage);
            // Example: a ValueCoef of 2 and an owner stat of 35 request 70 damage per unit.
            var val = _data.ValueCoef * statVal;

            var damageResult = unit.Damage(null, this, val, DamageParameters.GetDefault());

            // Dodges, misses and dead targets are left out of the report, the total and the hit
            // list.
            if (!(damageResult.IsDodge || damageResult.IsMiss || damageResult.IsTargetAlreadyDead))
            {
                OnDamageDealt(damageResult);
                _totalDamageResult = _totalDamageResult.Merge(damageResult);
                _hitTargets.Add(unit);
            }

            // Use runs for every unit the AoE reaches, whether or not the hit landed.
            Use(unit);
        }
    }
}
