/*
 * Configuration for the area damage skill that also steals a stat from each unit it damages.
 */
namespace DalleMex.FightCore
{
    public class AoEDamageBasedOnStatAndStealStatSkillData : AoEDamageBasedOnStatSkillData
    {
        public string StatSteal;
        public float StealAmountPercentage;
        public int StealDuration;
        public bool Additive;
        public string StackType;
    }
}
