/*
 * Raises the holder's skill damage in step with its own missing health. It listens for damage and
 * heals on the holder and recomputes this buff's SkillDamage stat after each one.
 */
namespace DalleMex.FightCore
{
    public class BonusSkillDamageForMissingRelativeHp : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            // Nothing sets the stat when the buff is added; the first value appears with the
            // holder's first damage or heal event.
            Unit.Fight.Events.UnitReceivedDamage.Add(OnUnitReceivedDamage);
            Unit.Fight.Events.UnitReceivedHeal.Add(OnUnitReceivedHeal);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.UnitReceivedDamage.Remove(OnUnitReceivedDamage);
            Unit.Fight.Events.UnitReceivedHeal.Remove(OnUnitReceivedHeal);
            base.OnRemoved();
        }

        private void OnUnitReceivedDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            if (unit == Unit)
            {
                Recalculate();
            }
        }

        private void OnUnitReceivedHeal(Unit unit, Projectile projectile, Skill skill, HealingResult healingResult)
        {
            if (unit == Unit)
            {
                Recalculate();
            }
        }

        /// <summary>
        /// Example: RelativeHp 0.6 gives missing 0.4; with Value 0.5 SkillDamage becomes 0.2. At
        /// full health it is 0.
        /// </summary>
        private void Recalculate()
        {
            var missingHp = 1 - Unit.Stats.RelativeHp;
            var value = missingHp * Value;
            Stats.Set(StatName.SkillDamage, value);
        }
    }
}
