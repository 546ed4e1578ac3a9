/*
 * Drains or grants a stat through temporary flat buffs applied by the bound skill. Init must run
 * after the skill has been added to a unit. Steal caps the amount at the target's current total
 * and returns what was actually taken, which a caller can pass to Gain.
 */
namespace DalleMex.FightCore
{
    public class StealStatComponent
    {
        private Unit _unit;
        private Skill _skill;
        
        public void Init(Skill skill)
        {
            _skill = skill;
            _unit = skill.Unit;
        }
        
        public double Steal(Unit targetUnit, double value, StatName statName, int duration)
        {
            double statValue = targetUnit.GetTotalStatValue(statName);
            // Example: a target total of 30 and a request of 50 give a -30 buff and a return of
            // 30. A total of zero or below removes nothing and returns 0.
            if (value > statValue) {
                value = statValue;
            }
            if (value > 0) {
                BuffSkillData buffStat = new BuffSkillData();
                buffStat.Id = "StatSteal";
                buffStat.Duration = duration;
                buffStat.BuffValueStat = statName;
                buffStat.Value = -value;
                buffStat.Additive = true;
                buffStat.ValueIsPercentage = false;

                bool gainedBuff = _skill.AddBuffToUnit(buffStat, targetUnit);
                // A resisted or rejected buff returns 0, since nothing was taken.
                if (gainedBuff) {
                    return value;
                }
            }
            return 0;
        }

        public void Gain(Unit targetUnit, double value, StatName statName, int duration)
        {
            // Zero or negative values are ignored, and the result of the add is not checked.
            if (value > 0) {
                BuffSkillData buffStat = new BuffSkillData();
                buffStat.Id = "StatGain";
                buffStat.Duration = duration;
                buffStat.BuffValueStat = statName;
                buffStat.Value = value;
                buffStat.Additive = true;
                buffStat.ValueIsPercentage = false;

                _skill.AddBuffToUnit(buffStat, targetUnit);
            }
        }
    }
}
