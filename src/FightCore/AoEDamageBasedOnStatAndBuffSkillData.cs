/*
 * Configuration for the area damage plus buff skill, where each buff property arrives as one
 * comma-separated string. Parse splits each string into a typed array and zips the arrays by
 * position into BuffSkillData entries, so the n-th value of every string describes the n-th buff.
 * The resulting array is what the skill passes to its BuffComponent in SetData.
 */
namespace DalleMex.FightCore
{
    public class AoEDamageBasedOnStatAndBuffSkillData : AoEDamageBasedOnStatSkillData
    {
        /// <summary>
        /// Name of a BuffDistribution value; the skill converts it to the enum in SetData.
        /// </summary>
        public string BuffDistribution;

        /// <summary>
        /// Comma-separated lists, one item per buff, read by Parse.
        /// </summary>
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

        /// <summary>
        /// Filled by Parse; empty or stale until Parse has run.
        /// </summary>
        public BuffSkillData[] BuffSkillDatas;

        public override void Parse()
        {
            // The base data parses its own fields before the buff lists are built.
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

            // The id list sets the entry count; every other list needs at least as many items or
            // indexing in the loop throws. Example: BuffId "a,b" with BuffValue "5,10" gives two
            // entries with values 5 and 10.
            BuffSkillDatas = new BuffSkillData[buffIds.Length];

            // Extra items in any list beyond the id count are ignored.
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
