/*
 * Adds bonus damage against the unit carrying it once that unit holds a full stack of these buffs.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class ShrapnelWounds:CustomBuff
    {
        public ShrapnelWounds() : base()
        {
        }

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
            if (unit == Unit)
            {
                var shrapnelWounds = Unit.BuffManager.GetBuffs<ShrapnelWounds>();

                // Every stack is subscribed, so only the first in the list answers and each hit
                // gets one bonus; below StackLimit nothing is added. The bonus is the carrier's
                // own total Dps times Value: Dps 200 and Value 0.5 give 100.
                if (shrapnelWounds.Count == StackLimit && shrapnelWounds.IndexOf(this) == 0)
                {
                    var calculatedValue = Unit.GetTotalStatValue(StatName.Dps) * Value;
                    
                    bonusDamage.Dispatch(calculatedValue);
                }
            }
        }
    }
}
