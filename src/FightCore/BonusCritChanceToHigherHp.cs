/*
 * Gives the holder crit chance equal to Value on attacks against a unit with more current Hp. The
 * value is set on this buff's own stats at the start of each of the holder's hits.
 */
namespace DalleMex.FightCore
{
    public class BonusCritChanceToHigherHp : CustomBuff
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
            if (skill.Unit == Unit)
            {
                // Compares absolute current Hp, not relative Hp. The stat stays at its last
                // setting until the holder's next hit changes it.
                if (unit.Stats.Hp > Unit.Stats.Hp)
                {
                    Stats.Set(StatName.CritChance, Value);
                }
                else
                {
                    Stats.Set(StatName.CritChance, 0d);
                }
            }
        }
    }
}
