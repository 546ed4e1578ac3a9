/*
 * Adds stat stealing to the stat-based area damage skill. Execute zeroes a running total, lets the
 * base pass call DamageUnit for each unit in range, then grants the summed amount to the owner in
 * one Gain call. Each unit passed to DamageUnit loses a share of its own total value of the chosen
 * stat.
 */
namespace DalleMex.FightCore
{
    public class AoEDamageBasedOnStatAndStealStatSkill : AoEDamageBasedOnStatSkill
    {
        private AoEDamageBasedOnStatAndStealStatSkillData _data;

        private double _stolenValue;

        private StatName _statToSteal;

        private readonly StealStatComponent _stealStatComponent = new StealStatComponent();

        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as AoEDamageBasedOnStatAndStealStatSkillData;
            _statToSteal = _data.StatSteal.ToEnum<StatName>();
        }

        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);
            // The steal component is set up after the base has attached the skill to the unit.
            _stealStatComponent.Init(this);
        }

        protected override void Execute(Unit target)
        {
            // Reset before the damage pass because DamageUnit adds to this total for every unit.
            _stolenValue = 0;
            base.Execute(target);
            AddStealResultToMe();
        }

        protected override void DamageUnit(Unit unit)
        {
            base.DamageUnit(unit);

            // The steal runs after the base call whatever its outcome. Example:
            // StealAmountPercentage 0.1 and a target stat total of 200 asks to steal 20; what
            // Steal returns is added to the total.
            double stealAmountPer = _data.StealAmountPercentage;
            var stat = unit.GetTotalStatValue(_statToSteal);
            stealAmountPer *= stat;

            _stolenValue +=
                _stealStatComponent.Steal(unit, stealAmountPer, _statToSteal, _data.StealDuration);
        }

        private void AddStealResultToMe()
        {
            _stealStatComponent.Gain(Unit, _stolenValue, _statToSteal, _data.StealDuration);
        }
    }
}
