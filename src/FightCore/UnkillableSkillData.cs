/*
 * Carries no settings beyond the base skill data; UnkillableSkill reads none.
 */
namespace DalleMex.FightCore
{
    public class UnkillableSkillData : SkillData
    {
    }
}
