/*
 * Keeps a unit's skills in order. Unit must be set before AddSkill, which appends the skill, binds
 * it to the unit and then signals, so SignalSkillAdded listeners see a bound skill. Lookups scan
 * the list and return the first match by type or by data Id. The getters throw when nothing
 * matches, while HasSkill returns false.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class SkillManager
    {
        public Unit Unit;
        
        public readonly Signal<Skill> SignalSkillAdded = new Signal<Skill>();

        public readonly List<Skill> List = new List<Skill>();
        
        /// <summary>
        /// Adding a skill from inside a skill's Update changes List during this foreach, which
        /// throws InvalidOperationException.
        /// </summary>
        public void Update(double deltaTime)
        {
            foreach (Skill item in List) {
                item.Update(deltaTime);
            }
        }

        public void AddSkill(Skill skill)
        {
            List.Add(skill);
            skill.AddToUnit(Unit);
            SignalSkillAdded.Dispatch(skill);
        }

        public bool HasSkill<T>() where T : ISkill
        {
            foreach (Skill skill in List)
            {
                if (skill is T) {
                    return true;
                }
            }

            return false;
        }
        
        public bool HasSkill(string skillId)
        {
            foreach (Skill skill in List)
            {
                if (skill.GetData().Id == skillId) {
                    return true;
                }
            }

            return false;
        }

        public T GetSkill<T>() where T : class, ISkill
        {
            foreach (Skill skill in List)
            {
                if (skill is T) {
                    return skill as T;
                }
            }

            throw new Exception("Unit " + Unit + " is missing skill: " + typeof(T));
        }

        public ISkill GetSkill(string skillId)
        {
            foreach (Skill skill in List)
            {
                if (skill.GetData().Id == skillId) {
                    return skill;
                }
            }

            throw new Exception("Unit " + Unit + " is missing skill: " + skillId);
        }
    }
}
