/*
 * Absorbs damage aimed at its unit from the Shield stat by answering UnitShieldReceivedDamage with
 * a negative bonus, and listens only while attached.
 */
namespace DalleMex.FightCore
{
    public class Shield : Buff
    {
        public Shield():base()
        {
        }

        public override void OnAdded()
        {
            base.OnAdded();
            Unit.Fight.Events.UnitShieldReceivedDamage.Add(OnUnitReceivedDamage);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.UnitShieldReceivedDamage.Remove(OnUnitReceivedDamage);
            base.OnRemoved();
        }

        /// <summary>
        /// Damage at or above the shield cancels the full shield value and removes one stack;
        /// smaller damage is cancelled entirely and subtracted from the shield. Example: shield 50
        /// against 80 gives -50 and removes a stack; against 20 it gives -20 and leaves 30.
        /// Test-only calls report the reduction without changing state.
        /// </summary>
        private void OnUnitReceivedDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult, DamageParameters damageParameters, Signal<double> bonusDamage)
        {
            if (unit == Unit)
            {
                var shieldValue = Stats.GetValue(StatName.Shield);
                var dif = shieldValue - damageResult.NonBonusDamage;
                
                if (dif <= 0)
                {
                    bonusDamage.Dispatch(-shieldValue);

                    if (!damageParameters.IsTestOnly)
                    {
                        Unit.BuffManager.RemoveOneStack(this); // destroy shield
                    }
                }
                else
                {
                    bonusDamage.Dispatch(-damageResult.NonBonusDamage);

                    if (!damageParameters.IsTestOnly)
                    {
                        Stats.Add(StatName.Shield, -damageResult.NonBonusDamage); // destroy a part of shield
                    }
                }
            }
        }
    }
}
