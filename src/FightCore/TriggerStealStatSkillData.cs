/*
 * Configuration for the triggered stat steal skill. TriggerStealStatSkill reads StatSteal,
 * StealAmountPercentage, StealDuration, Trigger and TriggerSkillType.
 */
namespace DalleMex.FightCore
{
    public class TriggerStealStatSkillData : SkillData
    {
        public string StatSteal;
        public float StealAmountPercentage;
        public int StealDuration;

        public string Trigger;
        public string TriggerSkillType;
        public int TriggerLimit;
        public double TriggerValue;
        public int TriggerDelay;
    }
}
