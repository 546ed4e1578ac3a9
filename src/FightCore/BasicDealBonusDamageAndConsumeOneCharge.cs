/*
 * Adds bonus damage to the holder's hits and uses up one stack per real hit. It listens to the
 * fight's damage-bonus signal, answers through the bonus signal passed in, and then removes one
 * stack of itself.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class BasicDealBonusDamageAndConsumeOneCharge : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            Unit.Fight.Events.UnitDamageBonus.Add(OnUnitBonusDamage);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.UnitDamageBonus.Remove(OnUnitBonusDamage);
            base.OnRemoved();
        }

        private void OnUnitBonusDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult, DamageParameters damageParameters, Signal<double> bonusDamage)
        {
            if (skill.Unit == Unit)
            {
                // Only the first instance of this exact type on the unit answers. With three
                // stacks, each hit adds the bonus once and removes one stack, so three hits use
                // them all.
                var buffs = Unit.BuffManager.GetBuffs<BasicDealBonusDamageAndConsumeOneCharge>();
                var index = buffs.IndexOf(this);
                if (index == 0)
                {
                    // Bonus comes from the attacker's Dps, not from the hit: Dps 200 with Value
                    // 0.5 adds 100.
                    var damage = Unit.GetTotalStatValue(StatName.Dps) * Value;
                    bonusDamage.Dispatch(damage);
                    // Removes itself during the event dispatch, which also unsubscribes this
                    // handler; a test-only damage preview shows the bonus without using the charge.
                    if (!damageParameters.IsTestOnly)
                    {
                        Unit.BuffManager.RemoveOneStack(this);
                    }
                }
            }
        }
    }
}
