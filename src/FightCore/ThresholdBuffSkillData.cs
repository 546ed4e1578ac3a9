/*
 * Configuration for the HP-threshold buff skill: the threshold kind and value, the distribution
 * mode, and buff properties as comma-separated strings. Parse lines the strings up by index into
 * BuffSkillData entries, so position n in every list belongs to buff n.
 */
namespace DalleMex.FightCore
{
    public class ThresholdBuffSkillData : SkillData
    {
        public string Threshold;
        /// <summary>
        /// Compared against RelativeHp with a strict less-than.
        /// </summary>
        public double ThresholdValue;

        /// <summary>
        /// Built by Parse; the skill reads it in SetData and again when removing buffs by id.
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
            // The base fields are parsed before the buff arrays are built.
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

            // Entry count comes from the id list; any shorter list makes the loop throw. Example:
            // three ids and Chance "1,0.5,0.25" give chances of 1, 0.5 and 0.25.
            BuffSkillDatas = new BuffSkillData[buffIds.Length];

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
