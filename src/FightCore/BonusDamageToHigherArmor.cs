/*
 * Adds bonus damage to the holder's basic or special hits when the target's total armor is higher
 * than the holder's. The bonus is based on the holder's Dps.
 */
namespace DalleMex.FightCore
{
    public class BonusDamageToHigherArmor : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            Unit.Fight.Events.UnitDamageBonus.Add(OnUnitReceivedDamage);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.UnitDamageBonus.Remove(OnUnitReceivedDamage);
            base.OnRemoved();
        }

        private void OnUnitReceivedDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult, DamageParameters damageParameters, Signal<double> bonusDamage)
        {
            if (skill.Unit == Unit)
            {
                if (skill.IsTriggerSkillType(TriggerSkillType.BasicOrSpecial))
                {
                    double targetArmor = unit.GetTotalStatValue(StatName.Armor);
                    double unitArmor = Unit.GetTotalStatValue(StatName.Armor);
                    // Strictly higher: equal armor gives no bonus.
                    if (targetArmor > unitArmor)
                    {
                        // Example: Dps 150 with Value 0.2 adds 30, independent of the armor gap.
                        double bonusValue = Unit.GetTotalStatValue(StatName.Dps) * Value;
                        bonusDamage.Dispatch(bonusValue);
                    }
                }
            }
        }
    }
}
