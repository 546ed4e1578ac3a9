/*
 * Applies a list of configured buffs to the target of a special skill. The data class builds one
 * BuffSkillData per buff id from parallel comma-separated columns in Parse. SetData then reads
 * those parsed entries and hands them to a BuffComponent, so Parse must run before SetData. On
 * execution the base SpecialSkill step starts the finish timer, and the component then processes
 * the buffs for the target.
 */
using System;

namespace DalleMex.FightCore {
    public class BuffBasedOnStatSkill : SpecialSkill {
        private BuffBasedOnStatSkillData _data;

        private readonly BuffComponent _buffComponent = new BuffComponent();

        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as BuffBasedOnStatSkillData;
            // Any data object that is not BuffBasedOnStatSkillData fails here, instead of failing
            // later on a null field.
            if (_data == null) {
                throw new Exception("BuffBasedOnStatSkill.SetData wrong data: " + data);
            }
            // The component is prepared as soon as data is set, rather than when the skill joins a
            // unit.
            BuffDistribution buffDistribution = FightUtils.ToEnum<BuffDistribution>(_data.BuffDistribution);
            _buffComponent.Init(this, _data.BuffSkillDatas, buffDistribution);
        }

        protected override void Execute(Unit target) {
            base.Execute(target);
            // Runs for the single target that SpecialSkill passes when its action time runs out,
            // or when Use cuts a pending action short.
            _buffComponent.ProcessBuffSkillData(target, null);
        }
    }

    public class BuffBasedOnStatSkillData : SpecialSkillData {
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

            // The array size comes from BuffId alone, and every other column is indexed by the
            // same i. A column with fewer entries than BuffId throws IndexOutOfRangeException; for
            // example, three ids with two durations fail at i = 2.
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
