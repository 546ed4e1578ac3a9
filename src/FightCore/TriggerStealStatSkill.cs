/*
 * Passive skill that, on damage received or dealt, steals part of a stat from the other unit
 * involved and gives it to the owner. It listens to the fight-wide damage event directly instead
 * of using a TriggerComponent. Damage to the owner counts as DamageReceived, and damage by the
 * owner's skill of the configured type counts as DamageDealt. Only the kind matching the data's
 * Trigger acts, and the other unit is stored in _lastInteractedUnit for Apply.
 */
using System;

namespace DalleMex.FightCore
{
    public class TriggerStealStatSkill : Skill, IPassiveSkill
    {
        private TriggerStealStatSkillData _data;

        /// <summary>
        /// Set just before OnTrigger, so Apply always reads the unit from the current event.
        /// </summary>
        private Unit _lastInteractedUnit;

        private StatName _statToSteal;

        private Trigger _trigger;
        private TriggerSkillType _triggerSkillType;

        private readonly StealStatComponent _stealStatComponent = new StealStatComponent();


        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as TriggerStealStatSkillData;

            _statToSteal = _data.StatSteal.ToEnum<StatName>();
            _trigger = _data.Trigger.ToEnum<Trigger>();
            _triggerSkillType = _data.TriggerSkillType.ToEnum<TriggerSkillType>();
        }

        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);
            _stealStatComponent.Init(this);
            
            Fight.Events.UnitReceivedDamage.Add(OnUnitDamageReceived);
        }

        private void OnUnitDamageReceived(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            if (unit.Equals(Unit))
            {
                // The attacker is taken from the damaging skill's unit.
                _lastInteractedUnit = skill.Unit;
                OnTrigger(Trigger.DamageReceived);
            }
            else if (skill.Unit.Equals(Unit) && skill.IsTriggerSkillType(_triggerSkillType))
            {
                // Here the damaged unit is the one stolen from.
                _lastInteractedUnit = unit;
                OnTrigger(Trigger.DamageDealt);
            }
        }

        private void OnTrigger(Trigger triggerToCheck)
        {
            if (_trigger == triggerToCheck)
                OnTriggerTriggered();
        }
        private void OnTriggerTriggered()
        {
            if (!Unit.Status.CanUsePassiveSkills)
            {
                return;
            }

            Apply();
        }

        private void Apply()
        {
            // Example: StealAmountPercentage 0.25 and the other unit's stat total of 80 try to
            // steal 20.
            double stealAmountPer = _data.StealAmountPercentage;
            var stat = _lastInteractedUnit.GetTotalStatValue(_statToSteal);
            stealAmountPer *= stat;

            var stolen = _stealStatComponent.Steal(_lastInteractedUnit, stealAmountPer, _statToSteal, _data.StealDuration);

            // The owner gains only what Steal reported, and nothing when it returns zero or less.
            if (stolen > 0)
                _stealStatComponent.Gain(Unit, stolen, _statToSteal, _data.StealDuration);
        }
    }
}
