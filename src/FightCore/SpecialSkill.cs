/*
 * Base for special skills that charge with energy and then run on a two-stage timer. Energy rises
 * when the owner makes a basic attack or takes damage, and IsReady becomes true once energy
 * reaches the skill's energy cost. Use stores the target, starts the action timer and empties
 * energy. Update counts the action timer down to Execute, which starts the finish timer, and the
 * end of that timer sets IsFinished. Subclasses override Execute and call the base so the finish
 * timer starts.
 */
namespace DalleMex.FightCore {
    public class SpecialSkill : Skill, ISpecialSkill {
        private SpecialSkillData _data;
        private Unit _targetUnit;
        
        public bool IsReady { get; private set; }

        public bool IsFinished { get; private set; }

        public Targeting Targeting { get; private set; }

        public Target Target { get; private set; }

        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as SpecialSkillData;
            Targeting = FightUtils.ToEnum<Targeting>(_data.Targeting);
            Target = FightUtils.ToEnum<Target>(_data.Target);
        }

        public override void AddToUnit(Unit unit) {
            base.AddToUnit(unit);
            Fight.Events.UnitReceivedDamage.Add(OnUnitReceivedDamage);
            Fight.Events.UnitUsedSkill.Add(OnUnitUsedSkill);

            // A new skill counts as finished, so DoubleSkillAI is not held back before its first
            // use.
            IsFinished = true;
            unit.Stats.EnergyMax = _data.EnergyCost;
            // A negative energy in the unit data means the fight's starting energy is used
            // instead. IsReady is not set here, so it stays false until the next energy change
            // reaches EnergyMax.
            if (unit.Data.Energy < 0) {
                unit.Stats.Energy = Fight.FightData.StartingEnergy;
            } else {
                unit.Stats.Energy = unit.Data.Energy;
            }
        }

        private void OnUnitUsedSkill(Unit unit, Skill skill, Unit target) {
            if (unit != Unit) {
                return;
            }
            if (!(skill is IBasicAttackSkill)) {
                return;
            }
            AddEnergy(Unit.Data.EnergyPerBasicAttack);
        }

        private void OnUnitReceivedDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult) {
            if (unit != Unit) {
                return;
            }
            AddEnergy(Fight.FightData.GettingHitEnergyGain);
        }

        private void AddEnergy(double energy) {
            // Gains are dropped while the unit cannot regenerate energy, and no change event is
            // sent.
            if (Unit.Status.CanRegenerateEnergy) {
                Unit.Stats.Energy += energy;
                if (Unit.Stats.Energy >= Unit.Stats.EnergyMax) {
                    IsReady = true;
                }
                Fight.Events.UnitEnergyChanged.Dispatch(Unit);
            }
        }

        /// <summary>
        /// Unlike AddEnergy, this ignores CanRegenerateEnergy and always dispatches the change
        /// event.
        /// </summary>
        private void SetEnergy(double energy) {
            Unit.Stats.Energy = energy;
            if (Unit.Stats.Energy >= Unit.Stats.EnergyMax) {
                IsReady = true;
            }
            Fight.Events.UnitEnergyChanged.Dispatch(Unit);
        }

        public override void Update(double deltaTime) {
            base.Update(deltaTime);
            UpdateActionTime(deltaTime);
            UpdateFinishTime(deltaTime);
        }

        private void UpdateActionTime(double deltaTime) {
            // With ActionTime 300 and updates of 100, the timer reaches 0 on the third update and
            // executes once; the guard keeps it from running again while the value stays at or
            // below 0.
            if (Stats.ActionTime > 0) {
                Stats.ActionTime -= deltaTime;
                if (Stats.ActionTime <= 0) {
                    Execute(_targetUnit);
                }
            }
        }

        private void UpdateFinishTime(double deltaTime) {
            if (Stats.FinishTime > 0) {
                Stats.FinishTime -= deltaTime;
                if (Stats.FinishTime <= 0) {
                    Finish();
                }
            }
        }

        private void Finish() {
            IsFinished = true;
        }

        protected virtual void Execute(Unit target) {
            Stats.FinishTime = _data.FinishTime;
        }

        public override void Use(Unit target) {
            base.Use(target);

            _targetUnit = target;

            // A repeated Use while the previous action is still pending runs that action at once,
            // on the new target, before restarting the timer.
            if (Stats.ActionTime > 0) {
                // if skill was used before, execute the damage now
                Execute(_targetUnit);
            }
            Stats.ActionTime = _data.ActionTime;
            IsReady = false;
            IsFinished = false;
            // Goes through SetEnergy so the change event fires. With EnergyCost 0, 0 >= 0 makes
            // IsReady true again at once.
            SetEnergy(0);
        }
    }

    public class SpecialSkillData : SkillData {
        public int EnergyCost;
        public int ActionTime;
        public int FinishTime;
        public string Target;
        public string Targeting;
    }
}
