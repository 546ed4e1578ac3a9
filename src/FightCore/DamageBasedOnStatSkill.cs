/*
 * Damages a single target by a coefficient times one of the owning unit's stats, reporting the hit
 * both as a single result and as a cumulative result covering one unit.
 */
namespace DalleMex.FightCore {
    public class DamageBasedOnStatSkill : SpecialSkill {
        private DamageBasedOnStatSkillData _data;
        private StatName _statForDamage;

        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as DamageBasedOnStatSkillData;
            _statForDamage = FightUtils.ToEnum<StatName>(_data.StatForValue);
        }

        protected override void Execute(Unit target) {
            base.Execute(target);
            DamageUnit(target);
        }

        protected virtual void DamageUnit(Unit unit) {
            double value = Unit.GetTotalStatValue(_statForDamage);
            // With ValueCoef 1.5 and a stat of 200, the damage passed on is 300.
            double totalDamage = _data.ValueCoef * value;

            DamageResult result = unit.Damage(null, this, totalDamage, DamageParameters.GetDefault());
            // A dodge, miss or dead target sends neither event.
            if (result.IsDodge || result.IsMiss || result.IsTargetAlreadyDead) {
                return;
            }
            OnDamageDealt(result);
            OnDamageDealtCumulative(result, 1);
        }
    }

    public class DamageBasedOnStatSkillData : SpecialSkillData {
        public string StatForValue;
        public float ValueCoef;
    }
}
