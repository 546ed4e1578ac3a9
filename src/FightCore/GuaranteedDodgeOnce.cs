/*
 * Makes the next hit against the holder a forced dodge, then removes itself so it applies once per
 * stack.
 */
namespace DalleMex.FightCore
{
    public class GuaranteedDodgeOnce : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            Unit.Fight.Events.SignalDamageStarted.Add(OnDamageStarted);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.SignalDamageStarted.Remove(OnDamageStarted);
            base.OnRemoved();
        }

        private void OnDamageStarted(Unit unit, Projectile projectile, Skill skill, DamageParameters damageParameters, DamageResult damageResult)
        {
            // Filters on the unit being hit, so it protects the holder against any attacker's hit.
            if (unit == Unit)
            {
                damageParameters.ForceDodge = true;
                // A test-only damage preview shows the dodge without using the buff up.
                if (!damageParameters.IsTestOnly)
                {
                    Unit.BuffManager.RemoveOneStack(this);
                }
            }
        }
    }
}
