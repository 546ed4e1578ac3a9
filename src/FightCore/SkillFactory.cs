/*
 * Creates the skill that matches a SkillData subtype by name. It drops the last four characters of
 * the full type name, so a type named FooSkillData yields FooSkill in the same namespace, and
 * creates that type by reflection from the executing assembly.
 */
using System;
using System.Reflection;

namespace DalleMex.FightCore
{
    public static class SkillFactory
    {
        public static Skill GetSkillForSkillData(SkillData skillData)
        {
            string type = skillData.GetType().ToString();
            string skillString = type.Substring(0, type.Length - 4);
            
            // CreateInstance returns null when the type is not found, and the as cast gives null
            // for a type that is not a Skill; both end in the exception below.
            Skill skill = Assembly.GetExecutingAssembly().CreateInstance(skillString) as Skill;
            if (skill == null) {
                throw new Exception("Error SkillFactory - failed to create skill for skillData id: " + skillData.Id + " type: " + skillString);
            }
            
            skill.SetData(skillData);
            
            return skill;
        }

    }
}
