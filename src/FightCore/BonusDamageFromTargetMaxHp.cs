/*
 * Adds bonus damage to the holder's basic or special hits equal to a share of the target's total
 * max Hp.
 */
namespace DalleMex.FightCore
{
    public class BonusDamageFromTargetMaxHp : CustomBuff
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
                    // Example: target MaxHp 2000 with Value 0.05 adds 100 on every qualifying hit,
                    // whatever the hit's own damage.
                    double bonusValue = unit.GetTotalStatValue(StatName.MaxHp) * Value;
                    bonusDamage.Dispatch(bonusValue);
                }
            }
        }
    }
}
