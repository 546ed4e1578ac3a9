/*
 * While on a unit, makes that unit's basic-type attacks unable to miss or be dodged. It subscribes
 * to the fight's damage-started signal when added and unsubscribes when removed, and changes the
 * damage parameters before the hit is resolved.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class BasicBonusDamageCantBeMissedOrDodged : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            Unit.Fight.Events.SignalDamageStarted.Add(OnDamageStarted);
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.SignalDamageStarted.Remove(OnDamageStarted);
            base.OnRemoved();
        }

        private void OnDamageStarted(Unit unit, Projectile projectile, Skill skill, DamageParameters damageParameters, DamageResult damageResult)
        {
            // Filters on the skill's owner, not on the unit being hit, so only attacks the holder
            // makes are changed.
            if (skill.Unit == Unit)
            {
                if(skill.IsTriggerSkillType(TriggerSkillType.Basic))
                {
                    damageParameters.CanMiss = false;
                    damageParameters.CanBeDodged = false;
                }
            }
        }
    }
}
