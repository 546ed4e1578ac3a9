/*
 * Buff that runs Tick on a timer during its updates. The shown Tick deals Value as damage when the
 * buff's stat is Hp.
 */
namespace DalleMex.FightCore
{
    public class TickrateBuff : Buff
    {
        /// <summary>
        /// Counts down to the next tick. It starts at 0, so the first update after attaching ticks
        /// at once.
        /// </summary>
        private double _ticksLeft;

        public override void Update(double deltaTime)
        {
            base.Update(deltaTime);
            // base.Update removes an expired buff, which clears Unit.
            if (Unit == null)
            {
                return;
            }

            // The update that finds the counter at or below zero ticks and resets it without
            // subtracting. Example: TickRate 1 with updates of 0.25 goes 1, 0.75, 0.5, 0.25, 0,
            // then ticks.
            if (_ticksLeft <= 0d)
            {
                _ticksLeft = TickRate;
                Tick();
            }
            else
            {
                _ticksLeft -= deltaTime;
            }
        }

        protected virtual void Tick()
        {
            // Only Hp buffs act. The damage has no source projectile and cannot be dodged, crit or
            // missed.
            if (StatName == StatName.Hp)
            {
                var damage = Value;
                var dp = DamageParameters.GetDefault();
                dp.CanBeDodged = false;
                dp.CanCrit = false;
                dp.CanMiss = false;

                Unit.Damage(null, Skill, damage, dp);
            }
        }
    }
}
