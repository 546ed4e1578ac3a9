/*
 * Serializable leader-aura data whose buff columns arrive as comma-separated strings; Parse turns
 * them into the BuffSkillDatas array that LeaderAuraBuffForElementSkill gives to its
 * BuffComponent.
 */
using System;

namespace DalleMex.FightCore {
    [Serializable]
    public class LeaderAuraBuffForElementSkillData : SkillData {
        /// <summary>
        /// Parsed as a BuffDistribution enum name by the skill.
        /// </summary>
        public string BuffDistribution;

        public BuffSkillData[] BuffSkillDatas;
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
        /// Each column is split into a typed array, and entry i of every array goes into buff i, so
        /// a BuffId column of two entries and a BuffValue column of 5,10 give two buffs with values
        /// 5 and 10.
        /// </summary>
        public override void Parse() {
            base.Parse();
            String[] buffIds = ParseUtils.GetArrayFromCommaString(BuffId);

            double[] buffValues = ParseUtils.GetDoubleArrayFromCommaString(BuffValue);
            int[] durations = ParseUtils.GetIntArrayFromCommaString(BuffDuration);
            bool[] additives = ParseUtils.GetBoolArrayFromCommaString(Additive);
            bool[] buffValueIsPercentage = ParseUtils.GetBoolArrayFromCommaString(BuffValueIsPercentage);
            float[] chances = ParseUtils.GetFloatArrayFromCommaString(Chance);
            Target[] buffTargets = ParseUtils.GetEnumArrayFromCommaString<Target>(BuffTarget);
            TargetModifier[] buffTargetModifier = ParseUtils.GetEnumArrayFromCommaString<TargetModifier>(BuffTargetModifier);
            BuffTargeting[] buffTargeting = ParseUtils.GetEnumArrayFromCommaString<BuffTargeting>(BuffTargeting);
            int[] tickRate = ParseUtils.GetIntArrayFromCommaString(TickRate);
            BuffValueSource[] buffValueSource = ParseUtils.GetEnumArrayFromCommaString<BuffValueSource>(BuffValueSource);
            StatName[] buffValueStat = ParseUtils.GetEnumArrayFromCommaString<StatName>(BuffValueStat);
            BuffStatSource[] buffStatSources = ParseUtils.GetEnumArrayFromCommaString<BuffStatSource>(BuffStatSource);
            
            // BuffId alone sets the buff count, and the array is rebuilt on every Parse; every
            // other column needs at least that many entries or indexing throws, and any extra
            // entries are ignored.
            BuffSkillDatas = new BuffSkillData[buffIds.Length];
            for(int i = 0; i < buffIds.Length; i++) {
                BuffSkillData buffSkillData = new BuffSkillData();
                BuffSkillDatas[i] = buffSkillData;
                buffSkillData.Id = buffIds[i];
                buffSkillData.Value = buffValues[i];
                buffSkillData.Duration = durations[i];
                buffSkillData.Additive = additives[i];
                buffSkillData.ValueIsPercentage = buffValueIsPercentage[i];
                buffSkillData.Chance = chances[i];
                buffSkillData.Target = buffTargets[i];
                buffSkillData.TargetModifier = buffTargetModifier[i];
                buffSkillData.BuffTargeting = buffTargeting[i];
                buffSkillData.TickRate = tickRate[i];
                buffSkillData.BuffValueSource = buffValueSource[i];
                buffSkillData.BuffValueStat = buffValueStat[i];
                buffSkillData.BuffStatSource = buffStatSources[i];
            }
        }
    }
}
