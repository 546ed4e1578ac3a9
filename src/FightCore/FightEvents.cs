/*
 * Collects the fight-wide signals as one readonly Signal field per event, with the event's
 * arguments as type parameters. Fight code dispatches these signals and other code subscribes to
 * them. Within this code, Skill dispatches UnitUsedSkill, UnitReleasedProjectile, UnitResistedCC
 * and the four SkillDealt signals.
 */
namespace DalleMex.FightCore
{
    public class FightEvents
    {
        public readonly Signal FightStarted = new Signal();
        
        public readonly Signal<Unit, Skill> UnitDied = new Signal<Unit, Skill>();
        
        /// <summary>
        /// Dispatched by Skill.Use with the caster, the skill and the target, before the skill's
        /// cumulative stats are reset.
        /// </summary>
        public readonly Signal<Unit, Skill, Unit> UnitUsedSkill = new Signal<Unit, Skill, Unit>();
        
        public readonly Signal<Unit, Skill, Unit> ForcedSkillUsed = new Signal<Unit, Skill, Unit>();

        public readonly Signal<double> SignalDamageBonus = new Signal<double>();
        /// <summary>
        /// Its last argument is a Signal&lt;double&gt;, the same type as SignalDamageBonus, so each
        /// handler receives a signal it can dispatch numbers on.
        /// </summary>
        public readonly Signal<Unit, Projectile, Skill, DamageResult, DamageParameters, Signal<double>> UnitDamageBonus = new Signal<Unit, Projectile, Skill, DamageResult, DamageParameters, Signal<double>>();

        public readonly Signal<double> SignalTrueDamageBonus = new Signal<double>();
        /// <summary>
        /// Same shape as UnitDamageBonus; its last argument has the type of SignalTrueDamageBonus.
        /// </summary>
        public readonly Signal<Unit, Projectile, Skill, DamageResult, DamageParameters, Signal<double>> UnitTrueDamageBonus = new Signal<Unit, Projectile, Skill, DamageResult, DamageParameters, Signal<double>>();
        
        public readonly Signal<double> SignalShieldBeforeDamage = new Signal<double>();
        /// <summary>
        /// The last argument has the type of SignalShieldBeforeDamage.
        /// </summary>
        public readonly Signal<Unit, Projectile, Skill, DamageResult, DamageParameters, Signal<double>> UnitShieldReceivedDamage = new Signal<Unit, Projectile, Skill, DamageResult, DamageParameters, Signal<double>>();
        
        /// <summary>
        /// Unlike the signals around it, this one puts DamageParameters before DamageResult.
        /// </summary>
        public readonly Signal<Unit, Projectile, Skill, DamageParameters, DamageResult> SignalDamageStarted = new Signal<Unit, Projectile, Skill, DamageParameters, DamageResult>();
        
        public readonly Signal<Unit, Projectile, Skill, DamageResult> UnitFinalDamageCalculated = new Signal<Unit, Projectile, Skill, DamageResult>();
        
        public readonly Signal<Unit, Projectile, Skill, DamageResult> UnitReceivedDamage = new Signal<Unit, Projectile, Skill, DamageResult>();
        
        public readonly Signal<Unit, Projectile, Skill, HealingResult> UnitReceivedHeal = new Signal<Unit, Projectile, Skill, HealingResult>();

        public readonly Signal<Unit, Projectile, Skill> UnitMissed = new Signal<Unit, Projectile, Skill>();
        
        public readonly Signal<Unit, Projectile, Skill> UnitDodged = new Signal<Unit, Projectile, Skill>();

        /// <summary>
        /// Dispatched by Skill.AddBuffToUnit with the unit that resisted and the skill, when the CC
        /// roll succeeds and no buff is added.
        /// </summary>
        public readonly Signal<Unit, Skill> UnitResistedCC = new Signal<Unit, Skill>();
        
        public readonly Signal<Unit, Unit> UnitChangedTarget = new Signal<Unit, Unit>();
        
        public readonly Signal<Unit> UnitMarkedAsKilled = new Signal<Unit>();
        
        public readonly Signal<Unit, Projectile> UnitReleasedProjectile = new Signal<Unit, Projectile>();

        public readonly Signal<Unit> UnitStartedMove = new Signal<Unit>();
        public readonly Signal<Unit> UnitEndedMove = new Signal<Unit>();
        
        public readonly Signal<Unit> UnitChangedTeam = new Signal<Unit>();
        
        /// <summary>
        /// Carries a Signal&lt;bool&gt; as its last argument, so each handler gets a signal it can
        /// dispatch a bool on before the buff is received.
        /// </summary>
        public readonly Signal<Unit, Buff, Signal<bool>> UnitBeforeReceiveBuff = new Signal<Unit, Buff, Signal<bool>>();
        public readonly Signal<Unit, Buff> UnitReceivedBuff = new Signal<Unit, Buff>();

        public readonly Signal<Unit, Buff> UnitLostBuff = new Signal<Unit, Buff>();

        public readonly Signal<Unit> UnitEnergyChanged = new Signal<Unit>();
        
        
        public readonly Signal<Skill, DamageResult> SkillDealtDamage = new Signal<Skill, DamageResult>();
        /// <summary>
        /// The int is the target count passed to Skill.OnDamageDealtCumulative.
        /// </summary>
        public readonly Signal<Skill, DamageResult, int> SkillDealtDamageCumulative = new Signal<Skill, DamageResult, int>();
        
        public readonly Signal<Skill, HealingResult> SkillDealtHealing = new Signal<Skill, HealingResult>();
        /// <summary>
        /// As with damage, the int is the target count passed to Skill.OnHealingDealtCumulative.
        /// </summary>
        public readonly Signal<Skill, HealingResult, int> SkillDealtHealingCumulative = new Signal<Skill, HealingResult, int>(); 
    }
}
