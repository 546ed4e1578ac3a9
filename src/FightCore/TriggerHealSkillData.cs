namespace DalleMex.FightCore
{
    /// <summary>
    /// Heal amount, targeting and trigger settings; the enum fields are strings converted in
    /// SetData.
    /// </summary>
    public class TriggerHealSkillData : SkillData
    {
        public string ValueSource;
        public float Value;
        public string ValueStat;
        public string StatSource;
        public string Target;
        public string TargetModifier;

        public string Targeting;

        public string Trigger;
        public string TriggerSkillType;
        public int TriggerLimit;
        public double TriggerValue;
        public int TriggerDelay;
        public string TriggerTarget;
        public string TriggerSource;
        public string TriggerTargetStatus;
        public string TriggerSourceStatus;
    }
}
