/*
 * Drives a unit that may hold one basic and one special skill, choosing each update what it does.
 * It waits while either skill is still running, then takes the first matching branch: a forced
 * skill, mind-control release, a ready special skill, the basic attack, or idling. Targets come
 * from the fight; units in range are attacked and farther ones are approached, and each target
 * change raises an event. Init must run after the unit's skills are added, as it looks them up
 * only once.
 */
using UnityEngine;

namespace DalleMex.FightCore {
    
    public class DoubleSkillAI : UnitAI {
        private IBasicAttackSkill _basicAttack;
        private ISpecialSkill _specialAttack;
        private ISkill _forcedSkill;
        private Unit _forcedTarget;
        
        public override void Init() {
            if (Unit.SkillManager.HasSkill<IBasicAttackSkill>()) {
                _basicAttack = Unit.SkillManager.GetSkill<IBasicAttackSkill>();
            }
            if (Unit.SkillManager.HasSkill<ISpecialSkill>()) {
                _specialAttack = Unit.SkillManager.GetSkill<ISpecialSkill>();
            }
        }

        public override void Update(double deltaTime) {
            base.Update(deltaTime);

            // Nothing is decided while a skill is mid-cast, so a new skill never starts over a
            // running one.
            if ((_specialAttack != null && !_specialAttack.IsFinished) || (_basicAttack != null && !_basicAttack.IsFinished)) {
                return;
            }

            Unit closestTarget = null;

            if (_forcedSkill != null) {
                // If special skills are blocked, the forced skill is kept and retried on later
                // updates, and all lower branches are skipped meanwhile.
                if (Unit.Status.CanUseSpecialSkills) {
                    StopMoving();
                    UseSkillOn(_forcedSkill, _forcedTarget);
                    if (_basicAttack != null) {
                        // Using a non-basic skill restarts the basic attack's cooldown.
                        _basicAttack.ResetCooldown();
                    }
                    Unit.Fight.Events.ForcedSkillUsed.Dispatch(Unit, _forcedSkill as Skill, _forcedTarget);
                    _forcedSkill = null;
                }
            } else if (Unit.Status.MindControlledBy != null) {
                double distance = Unit.Status.MindControlledDistance;
                double x = Unit.Status.MindControlledBy.Mover.X;
                double myX = Unit.Mover.X;
                
                // Release happens once the unit is past the controller by more than the distance.
                // With the controller at X 10 and distance 5, a unit at 15.5 switches team and is
                // freed, while one at 15 stays.
                if (myX > x + distance) {
                    Unit.Fight.SwitchUnitsTeam(Unit);
                    Unit.Status.MindControlledBy = null;
                }
            } else if (CanUseSpecialAttack()) {
                // Unlike the basic branch, this call passes false as the last argument and does
                // not check for a taunt.
                closestTarget = Unit.Fight.GetTarget(Unit, _specialAttack.Targeting, _specialAttack.Target, false);
                if (closestTarget != null) {
                    double distance = Unit.Fight.GetUnitDistance(Unit, closestTarget);
                    double range = Unit.GetTotalStatValue(StatName.Range);

                    if (distance <= range) {
                        StopMoving();
                        UseSkillOn(_specialAttack, closestTarget);
                        if (_basicAttack != null) {
                            _basicAttack.ResetCooldown();
                        }
                    } else {
                        MoveTowards(closestTarget);
                    }
                }
            } else if (_basicAttack != null) {
                closestTarget = Unit.Fight.GetTarget(Unit, _basicAttack.Targeting, _basicAttack.Target, true);
                Buff taunt = Unit.BuffManager.GetBuff(BuffType.Taunt);
                // A taunt overrides the chosen target as long as the taunting skill's unit is
                // alive.
                if (taunt != null) {
                    Unit source = taunt.Skill.Unit;
                    if (source != null) {
                        if (source.Status.Alive) {
                            closestTarget = source;
                        }
                    }
                }

                if (closestTarget != null) {
                    double distance = Unit.Fight.GetUnitDistance(Unit, closestTarget);
                    double range = Unit.GetTotalStatValue(StatName.Range);

                    if (distance <= range) {
                        SetTarget(closestTarget);

                        StopMoving();
                        // In range, the unit stops even if the attack is not ready, then waits for
                        // a later update.
                        if (CanUseBasicAttack()) {
                            UseSkillOn(_basicAttack, closestTarget);
                        }
                    } else {
                        MoveTowards(closestTarget);
                    }
                } else {
                    // With no target, the unit keeps its current movement state.
                    SetTarget(null);
                }
            } else {
                StopMoving();

                SetTarget(null);
            }
        }

        private bool CanUseSpecialAttack() {
            if (_specialAttack == null) {
                return false;
            }
            if (!_specialAttack.IsReady) {
                return false;
            }
            // The special attack is also gated on the basic attack being ready, when a basic
            // attack exists.
            if (_basicAttack != null && !_basicAttack.IsReady) {
                return false;
            }
            if (!Unit.Status.CanUseSpecialSkills) {
                return false;
            }
            return true;
        }

        private bool CanUseBasicAttack() {
            if (_basicAttack == null) {
                return false;
            }
            if (!_basicAttack.IsReady) {
                return false;
            }
            if (!Unit.Status.CanUseBasicAttack) {
                return false;
            }
            return true;
        }

        private void UseSkillOn(ISkill skill, Unit target) {
            SetTarget(target);
            skill.Use(target);
        }

        private void MoveTowards(Unit unit) {
            // The unit turns only when allowed to move, but IsMoving is set either way.
            if (Unit.Status.CanMove) {
                Unit.Mover.FaceUnit(unit);
            }

            Unit.Mover.IsMoving = true;
        }

        private void StopMoving() {
            if (Unit.Mover.IsMoving) {
                Unit.Mover.IsMoving = false;
            }
        }

        public override void ForceSkillUse(string skillId, Unit target) {
            base.ForceSkillUse(skillId, target);
            // An unknown id only logs an error and leaves any earlier forced skill in place.
            if (Unit.SkillManager.HasSkill(skillId)) {
                _forcedSkill = Unit.SkillManager.GetSkill(skillId);
                _forcedTarget = target;
            } else {
                Log.Error("DoubleSkillAI.ForceSkillUse skill: " + skillId + " is missing on unit: " + Unit);
            }
        }

        private void SetTarget(Unit target) {
            // The event fires only on an actual change, so repeat calls with the same target are
            // silent.
            if (Target != target) {
                Target = target;
                Unit.Fight.Events.UnitChangedTarget.Dispatch(Unit, Target);
            }
        }
    }
}
