/*
 * Heals units in an area like its base skill and also applies a list of buffs to each unit it
 * hits. The data class turns parallel comma-separated buff columns into one BuffSkillData per buff
 * during Parse. SetData checks the data type, AddToUnit hands the parsed buffs to a BuffComponent,
 * and each area hit then runs that component on the hit unit. SetData has to run before AddToUnit,
 * because AddToUnit reads _data.
 */
using System;

namespace DalleMex.FightCore {
    public class AoEHealBasedOnStatAndBuffSkill : AoEHealBasedOnStatSkill {
        private AoEHealBasedOnStatAndBuffSkillData _data;
        private readonly BuffComponent _buffComponent = new BuffComponent();

        public override void SetData(SkillData data) {
            base.SetData(data);
            // A data object of any other type gives null here and SetData throws, so the skill
            // never runs with base-only data.
            _data = data as AoEHealBasedOnStatAndBuffSkillData;
            if (_data == null) {
                throw new Exception("AoEHealBasedOnStatAndBuffSkill.SetData wrong data: " + data);
            }
        }

        public override void AddToUnit(Unit unit) {
            base.AddToUnit(unit);
            // The distribution string must name a BuffDistribution value; it and BuffSkillDatas
            // come from the data that Parse filled in.
            BuffDistribution buffDistribution = FightUtils.ToEnum<BuffDistribution>(_data.BuffDistribution);
            _buffComponent.Init(this, _data.BuffSkillDatas, buffDistribution);
        }

        protected override void OnUnitHit(Unit unit) {
            // The base heal runs first and the buffs second, so each hit unit is healed before it
            // is buffed.
            base.OnUnitHit(unit);
            _buffComponent.ProcessBuffSkillData(unit, null);
        }
    }

    public class AoEHealBasedOnStatAndBuffSkillData : AoEHealBasedOnStatSkillData {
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
        /// Null until Parse runs.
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

            // The buff count is taken from BuffId alone. Each other column is read at index i, so
            // every list needs at least as many entries as BuffId. With BuffId "a,b" and BuffValue
            // "5", i = 1 reads values[1] and throws IndexOutOfRangeException.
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
