/*
 * Configuration for the triggered area damage skill: area shape, damage coefficient and stat name,
 * plus trigger settings that AddToUnit converts into TriggerData. Status fields are
 * comma-separated lists.
 */
namespace DalleMex.FightCore
{
    public class TriggerAoEDamageBasedOnStatSkillData : SkillData
    {
        public int NumberOfLines;
        public int AoERange;
        public string AoECenter;
        public float ValueCoef;
        public string StatForValue;

        public string Trigger;
        public string TriggerSkillType;
        public int TriggerLimit;
        public double TriggerDelay;
        public string TriggerTarget;
        public string TriggerTargetStatus;
        public string TriggerSource;
        public double TriggerValue;
        public string TriggerSourceStatus;
    }
}
