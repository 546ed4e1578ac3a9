/*
 * A passive skill that answers damage or healing dealt by a skill of its own unit with a chained
 * follow-up. AddToUnit sets up a ChainComponent and subscribes to one fight event chosen by the
 * Trigger setting. Each matching event calls Activate, which resets the per-chain fields and
 * starts the chain at the event's target. For every unit the chain reaches, the stored amount
 * shrinks by a growing factor and is dealt as damage or healing. When the chain finishes, the
 * merged totals are reported once as a cumulative result.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore {
    public class ChainReactionSkill : Skill, IPassiveSkill {
        private ChainReactionSkillData _data;
        
        /// <summary>
        /// Every unit the chain reached since the last Activate, including those that missed,
        /// dodged or were already dead; its count is reported as the hit count.
        /// </summary>
        private readonly List<Unit> _hitLine = new List<Unit>();
        private readonly ChainComponent _chainComponent = new ChainComponent();
        private Targeting _jumpTargeting;
        private TriggerSkillType _triggerSkillType;
        private Trigger _trigger;
        private double _damage;

        private double _jumpCoef;

        private DamageResult _totalDamageResult;
        private HealingResult _totalHealingResult;

        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as ChainReactionSkillData;
            if (_data == null) {
                throw new Exception("ChainReactionSkill.SetData wrong data: " + data);
            }

            _trigger = FightUtils.ToEnum<Trigger>(_data.Trigger);
            _jumpTargeting = FightUtils.ToEnum<Targeting>(_data.JumpTargeting);
            _triggerSkillType = FightUtils.ToEnum<TriggerSkillType>(_data.TriggerSkillType);
        }

        private void ChainComponentOnFinished(object sender, EventArgs e) {
            OnJumpingFinished();
        }

        private void ChainComponentOnUnitHit(object sender, ChainComponent.UnitHitEventArgs e) {
            // The amount is scaled before the first hit and the factor squares after each one:
            // starting at 100 with JumpCoef 0.5, the hits get 50, 12.5 and about 0.78.
            _damage *= _jumpCoef;
            _jumpCoef *= _jumpCoef;
            Hit(e.Unit, _damage);
        }

        public override void AddToUnit(Unit unit) {
            base.AddToUnit(unit);
            _chainComponent.Init(Fight, _data.NumberOfJumps, _data.CanHitSameAgain, _data.PreferringNonHitTarget, _jumpTargeting, _data.IgnoreFirst);
            _chainComponent.UnitHit += ChainComponentOnUnitHit;
            _chainComponent.Finished += ChainComponentOnFinished;

            // DamageReceived and HealingReceived share the dealt-event handlers, whose filter
            // requires this skill's unit to be the dealer; UnitDeath subscribes to nothing, and
            // None, Start or any unlisted value throws.
            switch (_trigger) {
                case Trigger.DamageDealt:
                case Trigger.DamageReceived:
                    Fight.Events.SkillDealtDamage.Add(OnSkillDealtDamage);
                    break;
                case Trigger.DamageDealtCumulative:
                    Fight.Events.SkillDealtDamageCumulative.Add(OnSkillDealtDamageCumulative);
                    break;
                case Trigger.HealingDealt:
                case Trigger.HealingReceived:
                    Fight.Events.SkillDealtHealing.Add(OnSkillDealtHealing);
                    break;
                case Trigger.HealingDealtCumulative:
                    Fight.Events.SkillDealtHealingCumulative.Add(OnSkillDealtHealingCumulative);
                    break;
                case Trigger.UnitDeath:
                    break;
                case Trigger.None:
                case Trigger.Start:
                default:
                    throw new Exception("Unhandled Trigger in ChainReactionSkill: " + _trigger);
            }
        }

        /// <summary>
        /// Only this unit's skills of the configured trigger type start a chain; the cumulative
        /// handlers ignore the hit count.
        /// </summary>
        private void OnSkillDealtHealing(Skill skill, HealingResult healingResult) {
            if(skill.Unit.Equals(Unit) && skill.IsTriggerSkillType(_triggerSkillType)) {
                Activate(healingResult.Target, healingResult.FinalHeal);
            }
        }
        private void OnSkillDealtHealingCumulative(Skill skill, HealingResult healingResult, int hitCount) {
            if(skill.Unit.Equals(Unit) && skill.IsTriggerSkillType(_triggerSkillType)) {
                Activate(healingResult.Target, healingResult.FinalHeal);
            }
        }

        private void OnSkillDealtDamageCumulative(Skill skill, DamageResult damageResult, int hitCount) {
            if(skill.Unit.Equals(Unit) && skill.IsTriggerSkillType(_triggerSkillType)) {
                Activate(damageResult.Target, damageResult.FinalDamage);
            }
        }

        private void OnSkillDealtDamage(Skill skill, DamageResult damageResult) {
            if(skill.Unit.Equals(Unit) && skill.IsTriggerSkillType(_triggerSkillType)) {
                Activate(damageResult.Target, damageResult.FinalDamage);
            }
        }
        private void Activate(Unit target, double damage) {
            // When passives are blocked the event is dropped entirely; otherwise any state left
            // from an earlier chain is discarded before the new one starts.
            if (Unit.Status.CanUsePassiveSkills) {
                _hitLine.Clear();
                _damage = damage;
                _totalDamageResult = new DamageResult();
                _totalHealingResult = new HealingResult();
                _jumpCoef = _data.JumpCoef;
                _chainComponent.Chain(target);
            }
        }
        private void Hit(Unit unit, double damage) {
            _hitLine.Add(unit);
            if (_data.Heal) {
                Heal(unit, damage);
            }
            else {
                Damage(unit, damage);
            }
        }
        private void Damage(Unit unit, double damage) {
            DamageResult damageResult = unit.Damage(null, this, damage, DamageParameters.GetDefault());
            // Failed hits stay in _hitLine but add nothing to the totals and raise no per-hit
            // event.
            if (damageResult.IsMiss || damageResult.IsDodge || damageResult.IsTargetAlreadyDead) {
                return;
            }
            OnDamageDealt(damageResult);
            _totalDamageResult = _totalDamageResult.Merge(damageResult);
        }
        private void Heal(Unit unit, double heal) {
            HealingResult healingResult = unit.Heal(null, this, heal);
            if (healingResult.IsTargetAlreadyDead) {
                return;
            }
        
            OnHealingDealt(healingResult);
            _totalHealingResult = _totalHealingResult.Merge(healingResult);
        }

        private void OnJumpingFinished() {
            // A chain that reached no unit reports nothing; otherwise the merged result, credited
            // to this unit, is reported with the number of units reached, so three jumps give a
            // count of three.
            if (_hitLine.Count > 0) {
                if (_data.Heal) {
                    _totalHealingResult.Caster = Unit;
                    OnHealingDealtCumulative(_totalHealingResult, _hitLine.Count);
            
                }
                else {
                    _totalDamageResult.Caster = Unit;
                    OnDamageDealtCumulative(_totalDamageResult, _hitLine.Count);
                }
            }
        }
    }
}
