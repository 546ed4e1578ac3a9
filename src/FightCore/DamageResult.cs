/*
 * Records the outcome of one damage application: who hit whom with which skill or projectile,
 * whether it missed, was dodged or struck an already-dead target, the damage amounts at each
 * stage, critical data and whether it killed. Merge folds two results into a new one and changes
 * neither of them.
 */
namespace DalleMex.FightCore {

    public class DamageResult {

        public Unit Caster = null;
        public Unit Target = null;
        public Projectile Projectile = null;
        public Skill Skill = null;

        public bool IsTargetAlreadyDead = false;
        public bool IsMiss = false;
        public bool IsDodge = false;

        public double BaseDamage = 0;
        public double BonusDamage = 0;
        public double NonBonusDamage = 0;
        public double FinalDamage = 0;
        public double HpTaken = 0;
        public double ElementBonus = 0;

        public bool IsCritical = false;
        public double CriticalMult = 0;

        public bool IsTargetKilled = false;
        public double OverkillHp;
        
        public DamageResult()
        {
        }

        /// <summary>
        /// BaseDamage, FinalDamage, HpTaken and ElementBonus are summed, and Caster and Target are
        /// taken from other. Miss, dodge and critical stay true only if both results had them,
        /// while the killed and already-dead flags are true if either had them. CriticalMult is
        /// kept from this. Example: a 30 critical hit merged with a 20 non-critical hit gives
        /// FinalDamage 50, not critical.
        /// </summary>
        public DamageResult Merge(DamageResult other)
        {

            var newDR = new DamageResult();
            newDR.Caster = other.Caster;
            newDR.Target = other.Target;
            newDR.BaseDamage = BaseDamage + other.BaseDamage;
            newDR.FinalDamage = FinalDamage + other.FinalDamage;
            newDR.HpTaken = HpTaken + other.HpTaken;
            newDR.ElementBonus = ElementBonus + other.ElementBonus;
            newDR.IsCritical = IsCritical && other.IsCritical;
            newDR.IsTargetKilled = IsTargetKilled || other.IsTargetKilled;
            newDR.IsTargetAlreadyDead = IsTargetAlreadyDead || other.IsTargetAlreadyDead;
            newDR.IsMiss = IsMiss && other.IsMiss;
            newDR.IsDodge = IsDodge && other.IsDodge;
            newDR.CriticalMult = CriticalMult;
            newDR.OverkillHp += other.OverkillHp;

            return newDR;
        }

	    public override string ToString() {
		    return string.Format("[DamageResult Caster:{0}, Target:{1}, Skill:{2}, IsTargetAlreadyDead:{3}, IsMiss:{4}, IsDodge:{5}, BaseDamage:{6}, BonusDamage:{7}, NonBonusDamage:{8}, NonBonusDamage:{9}, FinalDamage:{10}, HpTaken:{11}, ElementBonus:{12}, IsCritical:{13}, CriticalMult:{14}, IsTargetKilled:{15}, OverkillHp:{16}]", Caster, Target, Skill, IsTargetAlreadyDead, IsMiss, IsDodge, BaseDamage, BonusDamage, NonBonusDamage, NonBonusDamage, FinalDamage, HpTaken, ElementBonus, IsCritical, CriticalMult, IsTargetKilled, OverkillHp);
	    }
    }
}
