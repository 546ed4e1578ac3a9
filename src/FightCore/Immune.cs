/*
 * Makes the holder take no damage and refuse crowd-control buffs while attached. Damage is zeroed
 * after final calculation, and CC buffs are vetoed through the before-receive response signal.
 */
namespace DalleMex.FightCore
{
    public class Immune : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            Unit.Fight.Events.UnitFinalDamageCalculated.Add(OnUnitFinalDamageCalculated);
            Unit.Fight.Events.UnitBeforeReceiveBuff.Add(OnUnitBeforeReceiveBuff);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.UnitFinalDamageCalculated.Remove(OnUnitFinalDamageCalculated);
            Unit.Fight.Events.UnitBeforeReceiveBuff.Remove(OnUnitBeforeReceiveBuff);
            base.OnRemoved();
        }

        private void OnUnitBeforeReceiveBuff(Unit unit, Buff buff, Signal<bool> responseCanBeAdded)
        {
            if (unit == Unit)
            {
                // Answering false clears the manager's veto flag, so AddBuff returns false and the
                // CC buff is never attached or given OnAdded.
                if (buff.IsCC)
                {
                    responseCanBeAdded.Dispatch(false);
                }
            }
        }

        private void OnUnitFinalDamageCalculated(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            if (unit == Unit)
            {
                // Zeroes damage from every source, including ticking Hp buffs, once the final
                // amount is known.
                damageResult.FinalDamage = 0;
            }
        }
    }
}
