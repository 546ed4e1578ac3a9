/*
 * Passive skill that buffs its owner while the owner's relative HP is below a set value and
 * removes those buffs once it is not. SetData reads the threshold kind, the value and the buff
 * entries. For the HP threshold, AddToUnit subscribes to fight-wide damage and heal events. Each
 * such event about the owner re-checks HP, then either processes the buffs again or removes every
 * configured buff id.
 */
using System;

namespace DalleMex.FightCore
{
    public class ThresholdBuffSkill : Skill, IPassiveSkill
    {
        private ThresholdBuffSkillData _data;

        private Threshold _threshold;
        private double _thresholdValue;
        private bool _isInThreshold;

        private readonly BuffComponent _buffComponent = new BuffComponent();

        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as ThresholdBuffSkillData;

            if (_data == null)
            {
                throw new Exception("ThresholdBuffSkill.SetData wrong data: " + data);
            }

            _threshold = _data.Threshold.ToEnum<Threshold>();
            _thresholdValue = _data.ThresholdValue;

            var buffDistribution = _data.BuffDistribution.ToEnum<BuffDistribution>();
            _buffComponent.Init(this, _data.BuffSkillDatas, buffDistribution);
        }

        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);

            switch (_threshold)
            {
                case Threshold.HP:
                    Fight.Events.UnitReceivedDamage.Add(OnUnitReceivedDamage);
                    Fight.Events.UnitReceivedHeal.Add(OnUnitReceivedHeal);
                    break;

                default:
                    // Other threshold kinds subscribe to nothing, so the skill then never reacts.
                    Log.Error("ThresholdBuffSkill unsupported threshold: " + _data.Threshold);
                    break;
            }
        }

        private void OnUnitReceivedHeal(Unit unit, Projectile projectile, Skill skill, HealingResult healingResult)
        {
            // The event covers every unit in the fight, so only the owner's heals count.
            if (unit == Unit)
            {
                OnHpChanged();
            }
        }

        private void OnUnitReceivedDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            if (unit == Unit)
            {
                OnHpChanged();
            }
        }

        private void OnHpChanged()
        {
            switch (_threshold)
            {
                case Threshold.HP:
                    // Strictly below: with ThresholdValue 0.3, RelativeHp 0.29 applies the buffs
                    // and exactly 0.3 removes them. While HP stays below, buffs are processed
                    // again on every damage or heal event, not only on entry.
                    if (Unit.Stats.RelativeHp < _thresholdValue)
                    {
                        OnThresholdEnter();
                    }
                    else
                    {
                        OnThresholdExit();
                    }

                    break;
            }
        }

        private void OnThresholdEnter()
        {
            // Passes this skill as the source skill for the buffs.
            _buffComponent.ProcessBuffSkillData(Unit, this);
        }

        private void OnThresholdExit()
        {
            foreach (var buffSkillData in _data.BuffSkillDatas)
            {
                // Removal is keyed only by the buff id.
                Unit.BuffManager.RemoveBuff(buffSkillData.Id);
            }
        }

        /// <summary>
        /// Adds nothing; the threshold is checked only when HP events arrive.
        /// </summary>
        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);
        }
    }
}
