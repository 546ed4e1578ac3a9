/*
 * Adds the damage coefficient and the name of the owner stat it multiplies.
 */
namespace DalleMex.FightCore
{
    public class AoEDamageBasedOnStatSkillData : AoESkillData
    {
        public float ValueCoef;
        public string StatForValue;
    }
}
