/*
 * Carries the outcome of one heal and, through Merge, the combination of two; Merge builds a new
 * value and assigns to neither operand.
 */
namespace DalleMex.FightCore {

    public struct HealingResult {

        public Unit Caster;
        public Unit Target;
        public Projectile Projectile;
        public Skill Skill;

        public bool IsTargetAlreadyDead;

        public double BaseHeal;
        public double FinalHeal;
        public double HpRestored;

        public bool IsCritical;
        public double CriticalMult;


        /// <summary>
        /// BaseHeal, FinalHeal and HpRestored are summed, and Caster and Target come from other.
        /// IsCritical holds only if both were critical, IsTargetAlreadyDead if either was, and
        /// CriticalMult is kept from this. Example: 40 critical merged with 25 non-critical gives
        /// FinalHeal 65, not critical.
        /// </summary>
        public HealingResult Merge(HealingResult other)
        {
            var merged = new HealingResult();
            merged.Caster = other.Caster;
            merged.Target = other.Target;
            merged.BaseHeal = BaseHeal + other.BaseHeal;
            merged.FinalHeal = FinalHeal + other.FinalHeal;
            merged.HpRestored = HpRestored + other.HpRestored;
            merged.IsCritical = IsCritical && other.IsCritical;
            merged.IsTargetAlreadyDead = IsTargetAlreadyDead || other.IsTargetAlreadyDead;
            merged.CriticalMult = CriticalMult;
            return merged;
        }

	    public override string ToString() {
		    return string.Format("[DamageResult Caster:{0}, Target:{1}, Skill:{2}, IsTargetAlreadyDead:{3}, BaseHeal:{4}, FinalHeal:{5}, HpRestored:{6}, IsCritical:{7}, CriticalMult:{8}]", Caster, Target, Skill, IsTargetAlreadyDead, BaseHeal, FinalHeal, HpRestored, IsCritical, CriticalMult);
	    }
    }
}
