/*
 * Adds the heal coefficient and the name of the healer's stat it multiplies.
 */
namespace DalleMex.FightCore
{
    public class AoEHealBasedOnStatSkillData : AoESkillData
    {
        public float ValueCoef;
        public string StatForValue; // source (person healing)
    }
}
