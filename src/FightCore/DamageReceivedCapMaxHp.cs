/*
 * Caps each hit the holder takes at a share of its max Hp by lowering the final damage after it is
 * calculated.
 */
namespace DalleMex.FightCore
{
    public class DamageReceivedCapMaxHp : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            Unit.Fight.Events.UnitFinalDamageCalculated.Add(OnUnitFinalDamageCalculated);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.UnitFinalDamageCalculated.Remove(OnUnitFinalDamageCalculated);
            base.OnRemoved();
        }

        private void OnUnitFinalDamageCalculated(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            if (unit == Unit)
            {
                // Example: HpMax 1000 with Value 0.3 caps hits at 300, so a 450 hit becomes 300
                // and a 200 hit is unchanged.
                var cappedDamage = Unit.Stats.HpMax * Value;
                if (damageResult.FinalDamage > cappedDamage)
                {
                    damageResult.FinalDamage = cappedDamage;
                }
            }
        }
    }
}
