/*
 * Adds bonus damage to the holder's basic or special hits, scaled by how much of the target's
 * health is missing and by the hit's damage before bonuses.
 */
namespace DalleMex.FightCore
{
    public class BonusDamageFromMissingHp : CustomBuff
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
                    // Missing health of the unit being hit as a fraction. Example: RelativeHp 0.25
                    // gives 0.75; with NonBonusDamage 100 and Value 0.4 the bonus is 0.75 x 100 x
                    // 0.4 = 30.
                    var missingHp = 1 - unit.GetTotalStatValue(StatName.RelativeHp);
                    var bonusValue = missingHp * damageResult.NonBonusDamage * Value;
                    bonusDamage.Dispatch(bonusValue);
                }
            }
        }
    }
}
