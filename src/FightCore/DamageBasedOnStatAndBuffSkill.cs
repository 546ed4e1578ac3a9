/*
 * Deals stat-based damage to a target like its base skill, then applies a list of configured buffs
 * to that same target. The data class extends the damage data with parallel comma-separated buff
 * columns, which Parse joins into one BuffSkillData per buff id. SetData reads those entries and
 * hands them to a BuffComponent, so Parse must run first. Execution runs the damage path before
 * the buff pass.
 */
using System;

namespace DalleMex.FightCore {
    public class DamageBasedOnStatAndBuffSkill : DamageBasedOnStatSkill {
        private DamageBasedOnStatAndBuffSkillData _data;
        private readonly BuffComponent _buffComponent = new BuffComponent();

        public override void SetData(SkillData data) {
            base.SetData(data);
            // Other data types cast to null here, and SetData throws with the data in the message.
            _data = data as DamageBasedOnStatAndBuffSkillData;
            if (_data == null) {
                throw new Exception("DamageBasedOnStatAndBuffSkill.SetData wrong data: " + data);
            }
            BuffDistribution buffDistribution = FightUtils.ToEnum<BuffDistribution>(_data.BuffDistribution);
            _buffComponent.Init(this, _data.BuffSkillDatas, buffDistribution);
        }

        protected override void Execute(Unit targetUnit) {
            // The base call deals the damage. The buffs below are processed whatever the damage
            // result was, including a dodge, miss or dead target, because DamageUnit's early
            // return ends only that method.
            base.Execute(targetUnit);
            _buffComponent.ProcessBuffSkillData(targetUnit, null);
        }
    }

    public class DamageBasedOnStatAndBuffSkillData : DamageBasedOnStatSkillData {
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
        /// <summary>
        /// Filled by Parse; null until then.
        /// </summary>
        public BuffSkillData[] BuffSkillDatas;

        public override void Parse() {
            base.Parse();
            string[] ids = ParseUtils.GetArrayFromCommaString(BuffId);
            double[] values = ParseUtils.GetDoubleArrayFromCommaString(BuffValue);
            int[] durations = ParseUtils.GetIntArrayFromCommaString(BuffDuration);
            bool[] additives = ParseUtils.GetBoolArrayFromCommaString(Additive);
            bool[] percentageFlags = ParseUtils.GetBoolArrayFromCommaString(BuffValueIsPercentage);
            float[] chances = ParseUtils.GetFloatArrayFromCommaString(Chance);
            Target[] targets = ParseUtils.GetEnumArrayFromCommaString<Target>(BuffTarget);
            TargetModifier[] targetModifiers = ParseUtils.GetEnumArrayFromCommaString<TargetModifier>(BuffTargetModifier);
            BuffTargeting[] buffTargetings = ParseUtils.GetEnumArrayFromCommaString<BuffTargeting>(this.BuffTargeting);
            int[] tickRates = ParseUtils.GetIntArrayFromCommaString(TickRate);
            BuffValueSource[] valueSources = ParseUtils.GetEnumArrayFromCommaString<BuffValueSource>(this.BuffValueSource);
            StatName[] valueStats = ParseUtils.GetEnumArrayFromCommaString<StatName>(BuffValueStat);
            BuffStatSource[] statSources = ParseUtils.GetEnumArrayFromCommaString<BuffStatSource>(this.BuffStatSource);

            // The buff count follows BuffId, and every other column is read at the same index.
            // Each column must therefore hold at least as many entries, or the loop throws
            // IndexOutOfRangeException at the first missing one.
            BuffSkillDatas = new BuffSkillData[ids.Length];
            for (int i = 0; i < ids.Length; i++) {
                BuffSkillDatas[i] = new BuffSkillData {
                    Id = ids[i],
                    Value = values[i],
                    Duration = durations[i],
                    Additive = additives[i],
                    ValueIsPercentage = percentageFlags[i],
                    Chance = chances[i],
                    Target = targets[i],
                    TargetModifier = targetModifiers[i],
                    BuffTargeting = buffTargetings[i],
                    TickRate = tickRates[i],
                    BuffValueSource = valueSources[i],
                    BuffValueStat = valueStats[i],
                    BuffStatSource = statSources[i]
                };
            }
        }
    }
}
