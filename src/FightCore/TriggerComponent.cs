/*
 * Watches fight events, or polls distances, and raises Triggered when a configured condition holds
 * for a skill's unit. Init reads the trigger kind from the TriggerData and subscribes only to the
 * matching fight events. Each handler checks the event kind, then ValidateTrigger matches the
 * event's source and target units against the configured roles and status filters and stores them.
 * OnTrigger then applies the passive, skill-type, limit and delay gates before raising the event
 * with that stored pair. The delay only expires and Closer is only checked through Update.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore {
    public class TriggerComponent {
        /// <summary>
        /// Target and Source come from the pair stored by the last validation or distance check;
        /// Skill is the skill behind the event.
        /// </summary>
        public class TriggeredEventArgs : EventArgs {
            public Unit Target;
            public Unit Source;
            public Skill Skill;

        }
        public event EventHandler<TriggeredEventArgs> Triggered;
        
        private Fight _fight;
        private Unit _unit;
        private Skill _skill;
        private TriggerData _triggerData;
        /// <summary>
        /// Remaining wait after a firing; while it is positive, OnTrigger rejects every event and
        /// Update does nothing but count it down.
        /// </summary>
        private double _triggerDelay;

        /// <summary>
        /// Written by ValidateTrigger, OnUnitDied and HandleCloserTrigger, and read when the event
        /// is raised, so validation must come before OnTrigger.
        /// </summary>
        private Unit _triggerResultSource;
        private Unit _triggerResultTarget;

        
        
        private Trigger _trigger => _triggerData._trigger;
        private TriggerTarget _triggerTarget => _triggerData._triggerTarget;
        private TriggerSource _triggerSource => _triggerData._triggerSource;

        public TriggerComponent() {
            //Constructor
        }
        /// <summary>
        /// Reads skill.Unit and its Fight, so the skill must already belong to a unit. Closer gets
        /// no subscription because Update polls it, and a trigger kind not named below subscribes
        /// to nothing.
        /// </summary>
        public void Init(Skill skill, TriggerData triggerData) {
            //Init
            _skill = skill;
            _unit = skill.Unit;
            _fight = _unit.Fight;
            _triggerData = triggerData;

            if(_trigger == Trigger.Start) {
                _fight.Events.FightStarted.AddOnce(OnFightStarted);
            }
            if(_trigger == Trigger.UnitDeath) {
                _fight.Events.UnitDied.Add(OnUnitDied);
            }

            // All these kinds share one event, and OnSkillDealtDamage tells them apart.
            if (_trigger == Trigger.DamageDealt 
                  || _trigger == Trigger.DamageReceived 
                  || _trigger == Trigger.HealthUnderPercentage
                  || _trigger == Trigger.NonCritDamageDealt
                  || _trigger == Trigger.NonCritDamageReceived
                  || _trigger == Trigger.CriticalHitDealt
                  || _trigger == Trigger.CriticalHitReceived) {
                
                _fight.Events.SkillDealtDamage.Add(OnSkillDealtDamage);
            }
            
            if(_trigger == Trigger.DamageDealtCumulative) {
                _fight.Events.SkillDealtDamageCumulative.Add(OnSkillDealtDamageCumulative);
            }

            if (_trigger == Trigger.HealingDealt || _trigger == Trigger.HealingReceived) {
                _fight.Events.SkillDealtHealing.Add(OnSkillDealtHealing);
            }
            
            if(_trigger == Trigger.HealingDealtCumulative) {
                _fight.Events.SkillDealtHealingCumulative.Add(OnSkillDealtHealingCumulative);
            }

            if (_trigger == Trigger.MissDealt || _trigger == Trigger.MissReceived) {
                _fight.Events.UnitMissed.Add(OnUnitMissed);
            }

            if (_trigger == Trigger.BuffReceived) {
                _fight.Events.UnitReceivedBuff.Add(OnUnitReceivedBuff);
            }

            if (_trigger == Trigger.DodgeDealt || _trigger == Trigger.DodgeReceived) {
                _fight.Events.UnitDodged.Add(OnUnitDodged);
            }
        }

        /// <summary>
        /// No validation runs here, so the raised event carries whatever pair was stored last,
        /// which is none before any other check.
        /// </summary>
        private void OnFightStarted() {
            OnTrigger(_skill);
        }

        /// <summary>
        /// The dodging unit is treated as the target and the attacking skill's unit as the source.
        /// </summary>
        private void OnUnitDodged(Unit unit, Projectile projectile, Skill skill) {
            if ((_trigger == Trigger.DodgeReceived || _trigger == Trigger.DodgeDealt) && ValidateTrigger(skill.Unit, unit)) {
                OnTrigger(skill);
            }
        }

        private void OnUnitReceivedBuff(Unit unit, Buff buff) {
            if(_trigger == Trigger.BuffReceived && ValidateTrigger(buff.Skill.Unit, unit))
                OnTrigger(buff.Skill);
        }

        /// <summary>
        /// Both branches use the same check; since _trigger holds one kind, at most one fires per
        /// event.
        /// </summary>
        private void OnUnitMissed(Unit unit, Projectile projectile, Skill skill) {
            if(_trigger == Trigger.MissDealt && ValidateTrigger(skill.Unit, unit))
                OnTrigger(skill);
            if(_trigger == Trigger.MissReceived && ValidateTrigger(skill.Unit, unit))
                OnTrigger(skill);
            
        }
        
        
        /// <summary>
        /// Each chained conditional tests only the case that matches the configured role, so
        /// TriggerTarget Self with TriggerSource Enemy passes when an enemy's skill hits the owner,
        /// and a role outside the four listed fails. Both units must then pass their status
        /// filters, and the pair is stored for the event only on full success.
        /// </summary>
        private bool ValidateTrigger(Unit sourceUnit, Unit targetUnit) {
            if (_triggerTarget == TriggerTarget.Self ? targetUnit == _unit : false || 
                _triggerTarget == TriggerTarget.Target ? targetUnit == _unit.AI.Target : false ||
                _triggerTarget == TriggerTarget.Enemy ? _fight.IsEnemy(_unit, targetUnit) : false ||
                _triggerTarget == TriggerTarget.Friend ? _fight.IsFriend(_unit, targetUnit) : false) {
                if (_triggerSource == TriggerSource.Self ? sourceUnit == _unit : false || 
                    _triggerSource == TriggerSource.Target ? sourceUnit == _unit.AI.Target : false ||
                    _triggerSource == TriggerSource.Enemy ? _fight.IsEnemy(_unit, sourceUnit) : false ||
                    _triggerSource == TriggerSource.Friend ? _fight.IsFriend(_unit, sourceUnit) : false) {
                    
                    if (IsTriggerStatusValid(targetUnit, _triggerData._triggerTargetStatus) &&
                        IsTriggerStatusValid(sourceUnit, _triggerData._triggerSourceStatus)) {
                        _triggerResultSource = sourceUnit;
                        _triggerResultTarget = targetUnit;
                        return true;
                    }
                    
                }
            }

            return false;
        }
        /// <summary>
        /// Crit and non-crit kinds also require the owner itself to be the caster or the target, on
        /// top of the configured roles. HealthUnderPercentage needs the target's RelativeHp to be
        /// strictly below _triggerValue, so an equal value does not fire.
        /// </summary>
        private void OnSkillDealtDamage(Skill skill, DamageResult damageResult) {
            if (_trigger == Trigger.DamageReceived && ValidateTrigger(damageResult.Caster, damageResult.Target)) {
                OnTrigger(skill);
            }
            if (_trigger == Trigger.DamageDealt && ValidateTrigger(damageResult.Caster, damageResult.Target)) {
                OnTrigger(skill);
            }
            if(_trigger == Trigger.HealthUnderPercentage && damageResult.Target.Stats.RelativeHp < _triggerData._triggerValue && ValidateTrigger(damageResult.Caster, damageResult.Target)) {
                OnTrigger(skill);
            }
            
            if(_trigger == Trigger.CriticalHitDealt && damageResult.Caster == _unit && damageResult.IsCritical && ValidateTrigger(damageResult.Caster, damageResult.Target)) {
                OnTrigger(skill);
            }
            if(_trigger == Trigger.CriticalHitReceived && damageResult.Target == _unit && damageResult.IsCritical && ValidateTrigger(damageResult.Caster, damageResult.Target)) {
                OnTrigger(skill);
            }
            if(_trigger == Trigger.NonCritDamageDealt && damageResult.Caster == _unit && !damageResult.IsCritical && ValidateTrigger(damageResult.Caster, damageResult.Target)) {
                OnTrigger(skill);
            }
            if(_trigger == Trigger.NonCritDamageReceived && damageResult.Target == _unit && !damageResult.IsCritical && ValidateTrigger(damageResult.Caster, damageResult.Target)) {
                OnTrigger(skill);
            }
        }
        /// <summary>
        /// No kind check is needed because only DamageDealtCumulative subscribes here; the target
        /// count is ignored.
        /// </summary>
        private void OnSkillDealtDamageCumulative(Skill skill, DamageResult damageResult, int targetCount) {
            if (ValidateTrigger(damageResult.Caster, damageResult.Target)) {
                OnTrigger(skill);
            }
        }
        private void OnSkillDealtHealing(Skill skill, HealingResult healingResult) {
            if (_trigger == Trigger.HealingReceived && ValidateTrigger(healingResult.Caster, healingResult.Target)) {
                OnTrigger(skill);
            }
            if (_trigger == Trigger.HealingDealt && ValidateTrigger(healingResult.Caster, healingResult.Target)) {
                OnTrigger(skill);
            }
        }
        /// <summary>
        /// Subscribed only for HealingDealtCumulative, so any validated event fires.
        /// </summary>
        private void OnSkillDealtHealingCumulative(Skill skill, HealingResult healingResult, int targetCount) {
            if (ValidateTrigger(healingResult.Caster, healingResult.Target)) {
                OnTrigger(skill);
            }
        }
        /// <summary>
        /// The killer's unit and the dead unit are stored before validation, so they remain the
        /// stored pair even when validation fails.
        /// </summary>
        private void OnUnitDied(Unit unit, Skill skill) {
            _triggerResultSource = skill.Unit;
            _triggerResultTarget = unit;
            if (ValidateTrigger(skill.Unit, unit)) {
                OnTrigger(skill);
            }
        }
        /// <summary>
        /// Gates run in order: blocked passives, a triggering skill of the wrong type, an exhausted
        /// limit, then a running delay. Each firing decrements the limit in the trigger data, so a
        /// limit of 2 allows two firings and 0 allows none; a negative start moves away from 0 and
        /// in practice sets no cap.
        /// </summary>
        private void OnTrigger(Skill skill) {
            
            if (_skill is IPassiveSkill && !_unit.Status.CanUsePassiveSkills) {
                return;
            }
            
            if (!skill.IsTriggerSkillType(_triggerData._triggerSkillType)) {
                return;
            }
            if(_triggerData._triggerLimit == 0)
                return;
            if(_triggerDelay > 0) {
                return;
            }
            _triggerData._triggerLimit--;
            
            OnTriggerTriggered(skill);
        }

        private void OnTriggerTriggered(Skill skill) {
            // The delay restarts before handlers run, so with a positive delay any trigger those
            // handlers cause in turn is rejected.
            _triggerDelay = _triggerData._triggerDelay;
            Triggered?.Invoke(this, new TriggeredEventArgs {Target = _triggerResultTarget, Source = _triggerResultSource, Skill = skill});
        }

        #region Update

        /// <summary>
        /// With delay 500 and steps of 100, the fifth call brings it to 0 and still returns; after
        /// that, events fire again, and Closer is polled on the next call.
        /// </summary>
        public void Update(double deltaTime) {
            if(_triggerDelay > 0) {
                _triggerDelay -= deltaTime;
                return;
            }
            
            if(_trigger == Trigger.Closer) {
                HandleCloserTrigger();
            }
        }

        /// <summary>
        /// Distances are checked without ValidateTrigger, so status filters do not apply, and the
        /// owning skill itself is passed for the trigger-type check. With a zero delay, every enemy
        /// strictly closer than _triggerValue fires in the same step; with a positive delay the
        /// first one sets the delay and the rest are rejected. Any other target role logs a warning
        /// on every step.
        /// </summary>
        private void HandleCloserTrigger() {
            if (_triggerTarget == TriggerTarget.Enemy) {
                foreach (Unit unit in _fight.GetEnemyTeam(_unit)) {
                    double distance = _fight.GetUnitDistance(_unit, unit);
                    if (distance < _triggerData._triggerValue) {
                        _triggerResultSource = _unit;
                        _triggerResultTarget = unit;
                        OnTrigger(_skill);
                    }
                }
            }
            else if (_triggerTarget == TriggerTarget.Target) {
                double distance = _fight.GetUnitDistance(_unit, _unit.AI.Target);
                if (distance < _triggerData._triggerValue) {
                    _triggerResultSource = _unit;
                    _triggerResultTarget = _unit.AI.Target;
                    OnTrigger(_skill);
                }
            }
            else {
                Log.Warning($"Invalid combination: Trigger:{_trigger}, TriggerTarget:{_triggerTarget}");
            }
        }
        #endregion

        /// <summary>
        /// Compares by value and hashes by the underlying integer for the name cache below.
        /// </summary>
        private struct TriggerStatusComparer : IEqualityComparer<TriggerStatus> {
            public bool Equals(TriggerStatus x, TriggerStatus y) {
                return x == y;
            }

            public int GetHashCode(TriggerStatus obj) {
                return (int) obj;
            }
        }
        /// <summary>
        /// Static, so the names are shared by every component and built on first use.
        /// </summary>
        private static readonly Dictionary<TriggerStatus, string> TriggerStatuses = new Dictionary<TriggerStatus, string>(new TriggerStatusComparer());
        
        /// <summary>
        /// An empty set, or one holding only None, passes. Otherwise every listed status must hold
        /// for the unit: {Fire, Stunned} needs a fire-element unit that is stunned. None among
        /// other statuses is ignored, and any status without its own case is looked up as a tag
        /// named after the enum member.
        /// </summary>
        private bool IsTriggerStatusValid(Unit unit, HashSet<TriggerStatus> statuses) {
            if (statuses.Count == 0) {
                return true;
            }
            if (statuses.Count == 1 && statuses.Contains(TriggerStatus.None)) {
                return true;
            }

            bool isValid = true;
            foreach (TriggerStatus triggerStatus in statuses) {
                switch(triggerStatus) {
                    case TriggerStatus.Frozen:
                        if(!unit.Status.IsFrozen)
                            isValid = false;
                        break;
                    case TriggerStatus.Silenced:
                        if(!unit.Status.IsSilenced)
                            isValid = false;
                        break;
                    case TriggerStatus.Rooted:
                        if(!unit.Status.IsRooted)
                            isValid = false;
                        break;
                    case TriggerStatus.Taunted:
                        if(!unit.Status.IsTaunted)
                            isValid = false;
                        break;
                    case TriggerStatus.Feared:
                        if(!unit.Status.IsFeared)
                            isValid = false;
                        break;
                    case TriggerStatus.Stunned:
                        if(!unit.Status.IsStunned)
                            isValid = false;
                        break;
                    case TriggerStatus.Fire:
                        if(unit.ElementType != ElementType.Fire)
                            isValid = false;
                        break;
                    case TriggerStatus.Water:
                        if(unit.ElementType != ElementType.Water)
                            isValid = false;
                        break;
                    case TriggerStatus.Metal:
                        if(unit.ElementType != ElementType.Metal)
                            isValid = false;
                        break;
                    case TriggerStatus.Sun:
                        if(unit.ElementType != ElementType.Sun)
                            isValid = false;
                        break;
                    case TriggerStatus.Moon:
                        if(unit.ElementType != ElementType.Moon)
                            isValid = false;
                        break;
                    case TriggerStatus.Warrior:
                        if(unit.ProfessionType != ProfessionType.Warrior)
                            isValid = false;
                        break;
                    case TriggerStatus.Ranger:
                        if(unit.ProfessionType != ProfessionType.Ranger)
                            isValid = false;
                        break;
                    case TriggerStatus.Mage:
                        if(unit.ProfessionType != ProfessionType.Mage)
                            isValid = false;
                        break;
                    case TriggerStatus.Support:
                        if(unit.ProfessionType != ProfessionType.Support)
                            isValid = false;
                        break;
                    case TriggerStatus.None:
                        break;
                    default:
                        if(!unit.Status.HasTag(GetTriggerStatusString(triggerStatus)))
                            isValid = false;
                        break;
                }
            }

            return isValid;
        }
        private static string GetTriggerStatusString(TriggerStatus triggerStatus) {
            if (!TriggerStatuses.ContainsKey(triggerStatus)) {
                TriggerStatuses.Add(triggerStatus, triggerStatus.ToString());
            }

            return TriggerStatuses[triggerStatus];
        }
        
    }
}
