/*
 * Makes the carrier's Superball skill undodgeable by clearing CanBeDodged on the damage parameters
 * when its damage starts.
 */
namespace DalleMex.FightCore
{
    public class SuperballCantBeDodged : CustomBuff
    {
        public SuperballCantBeDodged() : base()
        {
        }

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
            // The event fires for all damage in the fight, so only hits cast by the carrier whose
            // skill data Id is Superball are changed.
            if (damageResult.Caster == Unit && skill.GetData().Id == "Superball")
            {
                damageParameters.CanBeDodged = false;
            }
        }
    }
}
