/*
 * Picks a single unit for a skill using the same Target, TargetModifier and Targeting rules that
 * BuffComponent uses to spread buffs. Unlike BuffComponent, it applies nothing and returns one
 * unit or null. Init must run first. Candidates go into the fight's shared scratch list
 * Fight.Temp.Units2, which BuffComponent also clears and refills, so its contents hold only until
 * the next such call.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class TargetingComponent
    {
        private Skill _skill;
        private Target _target;
        private TargetModifier _targetModifier;
        private Targeting _targeting;

        public void Init(Skill skill, Target target, TargetModifier targetModifier, Targeting buffTargeting)
        {
            _skill = skill;
            _target = target;
            _targetModifier = targetModifier;
            _targeting = buffTargeting;
        }

        public Unit GetTarget(Unit triggerUnit)
        {
            List<Unit> myTeam = _skill.Fight.Temp.Units2;
            myTeam.Clear();
            
            switch (_target) {
                case Target.Target:
                    // Target and Self return before the list is read.
                    return triggerUnit;
                case Target.Self:
                    return _skill.Unit;
                case Target.Friend:
                    myTeam.AddRange(_skill.Fight.GetMyTeam(_skill.Unit));
                    break;
                case Target.Enemy:
                    myTeam.AddRange(_skill.Fight.GetEnemyTeam(_skill.Unit));
                    break;
                default:
                    throw new Exception("Unhandled Target: " + _target);
            }

            if (myTeam.Count == 0) {
                return null;
            }

            switch (_targetModifier) {
                case TargetModifier.One:
                    Unit nearestUnit;
                    switch (_targeting) {
                        case Targeting.Nearest:
                            PreferFriend(myTeam);
                            nearestUnit = _skill.Fight.GetNearestUnit(_skill.Unit, myTeam, false);
                            break;
                        case Targeting.HighestDps:
                            PreferFriend(myTeam);
                            nearestUnit = _skill.Fight.GetHighestDps(myTeam, false);
                            break;
                        case Targeting.LowestHpPercentage:
                            PreferFriend(myTeam);
                            nearestUnit = _skill.Fight.GetLowestHpPercentage(myTeam, false);
                            break;
                        default:
                            throw new Exception("Unhandled Targeting: " + _targeting);
                    }
                    // A null pick falls through to the final return null.
                    if (nearestUnit != null) {
                        return nearestUnit;
                    }
                    break;
                case TargetModifier.All:
                    // Returns the first candidate. PreferFriend is not applied here, so the caster
                    // is not removed first.
                    foreach (Unit unit in myTeam) {
                        return unit;
                    }
                    break;
                case TargetModifier.RandomOne:
                    PreferFriend(myTeam);
                    Unit randomUnit = myTeam[_skill.Fight.Random.Int(0, myTeam.Count)];
                    return randomUnit;
                case TargetModifier.SameElement:
                    // Returns the first unit that shares the caster's element, or null when none
                    // does.
                    foreach (Unit unit in myTeam) {
                        if (unit.ElementType == _skill.Unit.ElementType) {
                            return unit;
                        }
                    }
                    break;
                default:
                    // An unknown modifier logs a warning and yields null, whereas an unknown
                    // Target or Targeting throws.
                    Log.Warning("Unhandled TargetModifier: " + _targetModifier);
                    break;
            }

            return null;
        }

        /// <summary>
        /// Drops the caster unless it is the only candidate, so a lone caster can still be picked.
        /// </summary>
        private void PreferFriend(List<Unit> units)
        {
            if (units.Count > 1) {
                units.Remove(_skill.Unit);
            }
        }
    }
}
