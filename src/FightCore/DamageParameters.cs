/*
 * Flags that steer Unit.Damage: which rolls and reductions run, whether an outcome is forced, and
 * whether hp is really lost. A plain instance has every flag off; GetDefault switches the usual
 * checks on.
 */
namespace DalleMex.FightCore
{
    public class DamageParameters
    {
        public bool IsTestOnly = false;
        public bool CanMiss = false;
        public bool CanBeDodged = false;
        public bool CanCrit = false;
        public bool IsReducedByArmor = false;
        public bool IsElemental = false;
        /// <summary>
        /// Forced outcomes are only checked inside their roll, so ForceMiss needs CanMiss,
        /// ForceDodge needs CanBeDodged and ForceCrit needs CanCrit.
        /// </summary>
        public bool ForceDodge = false;
        public bool ForceMiss = false;
        public bool ForceCrit = false;
        
        public static DamageParameters GetDefault()
        {
            return new DamageParameters
            {
                IsTestOnly = false,
                CanMiss = true,
                CanBeDodged = true,
                CanCrit = true,
                IsReducedByArmor = true,
                IsElemental = true
            };
        }
    }
}
