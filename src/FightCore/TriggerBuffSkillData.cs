/*
 * Configuration for the triggered buff skill: trigger settings, the buff distribution mode, and
 * buff properties given as comma-separated strings. Parse turns those strings into one
 * BuffSkillData per buff id by matching positions across the lists. TriggerBuffSkill passes the
 * resulting entries to its BuffComponent, while AddToUnit reads the trigger fields.
 */
namespace DalleMex.FightCore
{
    public class TriggerBuffSkillData : SkillData
    {
        public string Trigger;
        public string TriggerSkillType;
        public int TriggerLimit;
        public double TriggerValue;
        /// <summary>
        /// Whole-number delay, assigned to the TriggerData delay in AddToUnit.
        /// </summary>
        public int TriggerDelay;
        public string TriggerTarget;
        public string TriggerSource;
        public string TriggerTargetStatus;
        public string TriggerSourceStatus;

        /// <summary>
        /// Output of Parse; unset until Parse has run.
        /// </summary>
        public BuffSkillData[] BuffSkillDatas;
        public string BuffDistribution;

        public string BuffId;
        public string BuffValue;
        public string BuffDuration;
        public string Additive;
        public string BuffValueIsPercentage;
        public string Chance;
        public string BuffTarget;
        public string BuffTargetModifier;
        public string BuffTargeting;
        public string TickRate;
        public string BuffValueSource;
        public string BuffValueStat;
        public string BuffStatSource;

        public override void Parse()
        {
            // Inherited fields are parsed first.
            base.Parse();

            var buffIds = ParseUtils.GetArrayFromCommaString(BuffId);
            var buffValues = ParseUtils.GetDoubleArrayFromCommaString(BuffValue);
            var buffDurations = ParseUtils.GetIntArrayFromCommaString(BuffDuration);
            var additives = ParseUtils.GetBoolArrayFromCommaString(Additive);
            var buffValuesArePercentage = ParseUtils.GetBoolArrayFromCommaString(BuffValueIsPercentage);
            var chances = ParseUtils.GetFloatArrayFromCommaString(Chance);
            var buffTargets = ParseUtils.GetEnumArrayFromCommaString<Target>(BuffTarget);
            var buffTargetModifiers = ParseUtils.GetEnumArrayFromCommaString<TargetModifier>(BuffTargetModifier);
            var buffTargetings = ParseUtils.GetEnumArrayFromCommaString<BuffTargeting>(BuffTargeting);
            var tickRates = ParseUtils.GetIntArrayFromCommaString(TickRate);
            var buffValueSources = ParseUtils.GetEnumArrayFromCommaString<BuffValueSource>(BuffValueSource);
            var buffValuesStats = ParseUtils.GetEnumArrayFromCommaString<StatName>(BuffValueStat);
            var buffStatsSources = ParseUtils.GetEnumArrayFromCommaString<BuffStatSource>(BuffStatSource);

            // One entry per id; every other list must hold at least that many items or indexing
            // inside the loop throws. Example: BuffId "x" with BuffDuration "3" yields one entry
            // lasting 3.
            BuffSkillDatas = new BuffSkillData[buffIds.Length];

            // Items past the id count in any other list are ignored.
            for (int i = 0; i < buffIds.Length; i++)
            {
                var buffSkillData = new BuffSkillData();
                BuffSkillDatas[i] = buffSkillData;

                buffSkillData.Id = buffIds[i];
                buffSkillData.Value = buffValues[i];
                buffSkillData.Duration = buffDurations[i];
                buffSkillData.Additive = additives[i];
                buffSkillData.ValueIsPercentage = buffValuesArePercentage[i];
                buffSkillData.Chance = chances[i];
                buffSkillData.Target = buffTargets[i];
                buffSkillData.TargetModifier = buffTargetModifiers[i];
                buffSkillData.BuffTargeting = buffTargetings[i];
                buffSkillData.TickRate = tickRates[i];
                buffSkillData.BuffValueSource = buffValueSources[i];
                buffSkillData.BuffValueStat = buffValuesStats[i];
                buffSkillData.BuffStatSource = buffStatsSources[i];
            }
        }
    }
}
