/*
 * Derives a unit's crowd-control flags, and what it may do, from its buffs. The flags are
 * recomputed whenever BuffManager raises SignalBuffsChanged and once in the constructor, so they
 * are snapshots. Alive and IsMarkedAsKilled are instead read live from hp and pending incoming
 * damage.
 */
namespace DalleMex.FightCore
{
    public class UnitStatus
    {
        private readonly Unit _unit;
        public readonly bool IsBoss;
        public Unit MindControlledBy;
        public double MindControlledDistance;
        
        public UnitStatus(Unit unit)
        {
            _unit = unit;
            // Copied once at construction, so a later change to Data.IsBoss is not seen.
            IsBoss = unit.Data.IsBoss;
            
            _unit.BuffManager.SignalBuffsChanged.Add(OnBuffsChanged);
            OnBuffsChanged();
        }
        

        private void OnBuffsChanged()
        {
            IsFrozen = _unit.BuffManager.HasBuff(BuffType.Freeze);
            IsSilenced = _unit.BuffManager.HasBuff(BuffType.Silence);
            IsFeared = _unit.BuffManager.HasBuff(BuffType.Fear);
            IsStunned = _unit.BuffManager.HasBuff(BuffType.Stun);
            IsTaunted = _unit.BuffManager.HasBuff(BuffType.Taunt);
            IsRooted = _unit.BuffManager.HasBuff(BuffType.Root);

            // Stun and freeze block every action. Root only blocks moving, silence blocks special
            // and passive skills, and fear blocks special skills and basic attacks. Taunt blocks
            // nothing here, and only freeze stops energy regeneration.
            CanMove = !IsStunned && !IsFrozen && !IsRooted;
            CanUseSpecialSkills = !IsStunned && !IsFrozen && !IsFeared && !IsSilenced;
            CanUseBasicAttack = !IsStunned && !IsFrozen && !IsFeared;
            CanUsePassiveSkills = !IsStunned && !IsFrozen && !IsSilenced;
            CanRegenerateEnergy = !IsFrozen;
        }
        
        
        public bool Alive { get { return _unit.Stats.Hp > 0; } }

        public bool CanMove { get; private set; }
        public bool CanUseSpecialSkills { get; private set; }
        public bool CanUseBasicAttack { get; private set; }
        public bool CanUsePassiveSkills { get; private set; }
        public bool CanRegenerateEnergy { get; private set; }
        
        //CC
        public bool IsFrozen { get; private set; }
        public bool IsSilenced { get; private set; }
        public bool IsRooted { get; private set; }
        public bool IsFeared { get; private set; }
        public bool IsStunned { get; private set; }
        public bool IsTaunted { get; private set; }

        /// <summary>
        /// Example: 40 hp with 45 damage incoming counts as marked, even though the unit is still
        /// alive.
        /// </summary>
        public bool IsMarkedAsKilled { get { return _unit.Stats.Hp - _unit.IncomingDamageManager.IncomingDamage <= 0; } }

        public bool HasTag(string tag)
        {
            return _unit.BuffManager.HasBuffWithTag(tag);
        }
    }
}
