/*
 * Adds bonus damage to the holder's basic or special hits when the target has more current Hp than
 * the holder. The bonus is based on the holder's Dps.
 */
namespace DalleMex.FightCore
{
    public class BonusDamageToHigherHp : CustomBuff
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
                    // Absolute current Hp on both sides; equal Hp gives no bonus. Example: target
                    // 800 Hp against holder 500 qualifies.
                    if (unit.Stats.Hp > Unit.Stats.Hp)
                    {
                        double bonusValue = Unit.GetTotalStatValue(StatName.Dps) * Value;
                        bonusDamage.Dispatch(bonusValue);
                    }
                }
            }
        }
    }
}
