/*
 * Hands out a skill's list of buffs when the skill fires. ProcessBuffSkillData picks which entries
 * to try (all, or one at random) and rolls each entry's Chance. It resolves the entry's Target,
 * TargetModifier and BuffTargeting into units and calls Skill.AddBuffToUnit for each. Init must
 * run before use. The trigger skill lives only for one ProcessBuffSkillData call and is written
 * into each entry's SkillForStats as the entry is applied. Candidates are gathered in the fight's
 * shared scratch list Fight.Temp.Units2, which is cleared at the start of each targeting pass.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class BuffComponent
    {
        private Skill _skill;
        private Skill _triggerSkill;
        private BuffSkillData[] _buffSkillDatas;
        private BuffDistribution _buffDistribution;
        private Unit _target;

        public void Init(Skill skill, BuffSkillData[] list, BuffDistribution buffDistribution)
        {
            _skill = skill;
            _buffSkillDatas = list;
            _buffDistribution = buffDistribution;
        }

        /// <summary>
        /// triggerSkill is optional. It is cleared after distribution so that a later call without
        /// one does not carry the old skill into SkillForStats.
        /// </summary>
        public void ProcessBuffSkillData(Unit target, Skill triggerSkill = null)
        {
            _target = target;
            _triggerSkill = triggerSkill;
            HandleDistribution();
            _triggerSkill = null;
        }

        private void HandleDistribution() 
        {
            switch (_buffDistribution) {
                case BuffDistribution.All:
                    foreach (BuffSkillData buffSkillData in _buffSkillDatas) {
                        HandleChance(buffSkillData);
                    }
                    break;
                case BuffDistribution.OneRandom:
                    // The draw is used as an array index, with the array length passed as the
                    // upper bound.
                    int randomSkillIndex = _skill.Fight.Random.Int(0, _buffSkillDatas.Length);
                    HandleChance(_buffSkillDatas[randomSkillIndex]);
                    break;
                default:
                    throw new Exception("Unhandled BuffDistribution: " + _buffDistribution);
            }
        }
        
        private void HandleChance(BuffSkillData buffSkillData) 
        {
            // Chance uses the same 0 to 1 scale as the draw: a Chance of 0.25 applies the entry
            // when the draw falls below 0.25.
            if (_skill.Fight.Random.Float(0, 1) < buffSkillData.Chance) {
                HandleTargeting(buffSkillData);
            }
        }
 
        private void HandleTargeting(BuffSkillData buffSkillData) 
        {
            // Target and Self apply at once and leave this list empty, so the count check below
            // ends the method for them; only Friend and Enemy reach the modifier switch.
            List<Unit> myTeam = _skill.Fight.Temp.Units2;
            myTeam.Clear();

            switch (buffSkillData.Target) {
                case Target.Target:
                    ApplyOnUnit(buffSkillData, _target);
                    break;
                case Target.Self:
                    ApplyOnUnit(buffSkillData, _skill.Unit);
                    break;
                case Target.Friend:
                    myTeam.AddRange(_skill.Fight.GetMyTeam(_skill.Unit));
                    break;
                case Target.Enemy:
                    myTeam.AddRange(_skill.Fight.GetEnemyTeam(_skill.Unit));
                    break;
                default:
                    throw new Exception("Unhandled Target: " + buffSkillData.Target);
            }

            if (myTeam.Count == 0) {
                return;
            }

            // All and SameElement skip PreferFriend, so the caster is not taken out of the
            // candidates before applying.
            switch (buffSkillData.TargetModifier) {
                case TargetModifier.One:
                    Unit nearestUnit;
                    switch (buffSkillData.BuffTargeting) {
                        case BuffTargeting.Nearest:
                            PreferFriend(myTeam);
                            nearestUnit = _skill.Fight.GetNearestUnit(_skill.Unit, myTeam, false);
                            break;
                        case BuffTargeting.HighestDps:
                            PreferFriend(myTeam);
                            nearestUnit = _skill.Fight.GetHighestDps(myTeam, false);
                            break;
                        case BuffTargeting.LowestHpPercentage:
                            PreferFriend(myTeam);
                            nearestUnit = _skill.Fight.GetLowestHpPercentage(myTeam, false);
                            break;
                        default:
                            throw new Exception("Unhandled Targeting: " + buffSkillData.BuffTargeting);
                    }
                    if (nearestUnit != null) 
                        ApplyOnUnit(buffSkillData, nearestUnit);
                    break;
                case TargetModifier.All:
                    foreach (Unit unit in myTeam) {
                        ApplyOnUnit(buffSkillData, unit);
                    }
                    break;
                case TargetModifier.RandomOne:
                    PreferFriend(myTeam);
                    Unit randomUnit = myTeam[_skill.Fight.Random.Int(0, myTeam.Count)];
                    ApplyOnUnit(buffSkillData, randomUnit);
                    break;
                case TargetModifier.SameElement:
                    foreach (Unit unit in myTeam) {
                        if (unit.ElementType == _skill.Unit.ElementType) {
                            ApplyOnUnit(buffSkillData, unit);
                        }
                    }
                    break;
                default:
                    throw new Exception("Unhandled TargetModifier: " + buffSkillData.TargetModifier);
            }
        }

        /// <summary>
        /// Removes the caster unless it is the only candidate. With the caster plus one ally, the
        /// ally is picked; a lone caster is still picked.
        /// </summary>
        private void PreferFriend(List<Unit> units)
        {
            if (units.Count > 1) {
                units.Remove(_skill.Unit);
            }
        }
        
        private void ApplyOnUnit(BuffSkillData buffSkillData, Unit targetUnit)
        {
            // The shared entry object is overwritten on every apply, so the buff sees the current
            // call's trigger skill or null.
            buffSkillData.SkillForStats = _triggerSkill;
            _skill.AddBuffToUnit(buffSkillData, targetUnit);
        }
        
    }
}
