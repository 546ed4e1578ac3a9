/*
 * Stops a hit from killing the holder: after damage lands, if Hp has fallen to zero or below, Hp
 * is set to the amount the hit recorded as taken.
 */
namespace DalleMex.FightCore
{
    public class BlockDeadlyBlow : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            Unit.Fight.Events.UnitReceivedDamage.Add(OnUnitReceivedDamage);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.UnitReceivedDamage.Remove(OnUnitReceivedDamage);
            base.OnRemoved();
        }

        private void OnUnitReceivedDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            if (unit == Unit)
            {
                // The buff stays on after this, so it acts on every lethal hit while attached.
                if (unit.Stats.Hp <= 0d)
                {
                    unit.Stats.Hp = damageResult.HpTaken;
                }
            }
        }
    }
}
