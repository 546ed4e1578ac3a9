/*
 * Resolves a number for a skill from a unit's stat. Init stores where to read it; GetValue picks
 * the caster or the target by the stat source, then reads the named total stat from that unit.
 */
namespace DalleMex.FightCore {
    public class ValueComponent {
        private Skill _skill;
        private ValueSource _valueSource;
        private StatName _statName;
        private BuffStatSource _statSource;
        
        public ValueComponent() {
            //Constructor
        }
        
        public void Init(Skill skill, ValueSource valueSource, StatName statName, BuffStatSource statSource) {
            //Init
            _skill = skill;
            _valueSource = valueSource;
            _statName = statName;
            _statSource = statSource;
        }

        public double GetValue(Unit caster, Unit target) {
            double value = 0d;
            Unit valueSource = caster;
            // An unknown stat source is logged, and the value falls back to the caster's stat.
            switch(_statSource) {
                case BuffStatSource.Caster:
                    valueSource = caster;
                    break;
                case BuffStatSource.Target:
                    valueSource = target;
                    break;
                default:
                    Log.Error("ValueComponent: Invalid stat source: " + _statSource);
                    break;
            }
            // Stat is the only value source handled here; any other is logged and gives 0.
            switch(_valueSource) {
                case ValueSource.Stat:
                    value = valueSource.GetTotalStatValue(_statName);
                    break;
                default:
                    Log.Error("ValueComponent: Invalid value source: " + _valueSource);
                    break;
            }

            return value;
        }
    }
}
