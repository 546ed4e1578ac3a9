/*
 * Base class for skills. SetData attaches the configuration, and AddToUnit binds the owning unit
 * and its fight. Use, ReleaseProjectile, the damage and healing hooks and AddBuffToUnit all read
 * that binding, so AddToUnit must come first. Use announces the skill and resets its per-use
 * cumulative totals. The damage and healing hooks record results in the skill's and the unit's
 * stats and dispatch the matching fight events. AddBuffToUnit creates a buff, rolls CC resistance,
 * adds the buff and pairs any attack speed buff with a hidden DPS buff.
 */
using System;

namespace DalleMex.FightCore
{
    public class Skill : ISkill
    {
        private SkillData _data;

        public Fight Fight { get; private set; }
        public Unit Unit { get; private set; }
        
        public Stats Stats { get; private set; }

        protected StateMachine StateMachine;

        public Skill()
        {
            Stats = new Stats();
        }

        public virtual void SetData(SkillData data)
        {
            _data = data;
        }

        public SkillData GetData()
        {
            return _data;
        }

        public virtual void AddToUnit(Unit unit)
        {
            Unit = unit;
            Fight = Unit.Fight;
        }

        /// <summary>
        /// The event fires before the reset, so UnitUsedSkill handlers still see the previous use's
        /// cumulative damage and healing.
        /// </summary>
        public virtual void Use(Unit target)
        {
            Fight.Events.UnitUsedSkill.Dispatch(Unit, this, target);
            
            Stats.Set(StatName.DamageDoneCumulative, 0);
            Stats.Set(StatName.HealingDoneCumulative, 0);
        }

        /// <summary>
        /// Target and data are applied through Init after Fight.AddProjectile returns the
        /// projectile, so UnitReleasedProjectile listeners receive it initialised.
        /// </summary>
        protected Projectile ReleaseProjectile(Unit target, ProjectileData projectileData)
        {
            Projectile projectile = Unit.Fight.AddProjectile(this);
            projectile.Init(this, target, projectileData);

            Fight.Events.UnitReleasedProjectile.Dispatch(Unit, projectile);
            
            return projectile;
        }
        
        public virtual void Update(double deltaTime) {}

        /// <summary>
        /// A skill that implements both IBasicAttackSkill and ISpecialSkill matches Basic, Special
        /// and BasicOrSpecial.
        /// </summary>
        public bool IsTriggerSkillType(TriggerSkillType triggerSkillType)
        {
            switch (triggerSkillType) {
                case TriggerSkillType.Any:
                    return true;
                case TriggerSkillType.Basic:
                    return this is IBasicAttackSkill;
                case TriggerSkillType.Special:
                    return this is ISpecialSkill;
                case TriggerSkillType.None:
                    return false;
                case TriggerSkillType.Passive:
                    return this is IPassiveSkill;
                case TriggerSkillType.BasicOrSpecial:
                    return this is IBasicAttackSkill || this is ISpecialSkill;
                default:
                    throw new Exception("Skill IsTriggerSkillType unhandled modifier: " + triggerSkillType);
            }
        }

        protected void OnDamageDealt(DamageResult damageResult)
        {
            // DamageDone holds only the latest hit, while the totals accumulate on both the skill
            // and its unit.
            Stats.Set(StatName.DamageDone, damageResult.FinalDamage);
            Stats.Add(StatName.TotalDamageDone, damageResult.FinalDamage);
            Unit.Stats.Add(StatName.TotalDamageDone, damageResult.FinalDamage);
            
            Fight.Events.SkillDealtDamage.Dispatch(this ,damageResult);
        }

        protected void OnDamageDealtCumulative(DamageResult damageResult, int targetsCount)
        {
            // This total resets to zero on each Use, so it sums one use across all its targets.
            Stats.Add(StatName.DamageDoneCumulative, damageResult.FinalDamage);
            
            Fight.Events.SkillDealtDamageCumulative.Dispatch(this ,damageResult, targetsCount);
        }

        protected void OnHealingDealt(HealingResult healingResult)
        {
            Stats.Set(StatName.HealingDone, healingResult.FinalHeal);
            Stats.Add(StatName.TotalHealingDone, healingResult.FinalHeal);
            Unit.Stats.Add(StatName.TotalHealingDone, healingResult.FinalHeal);
            
            Fight.Events.SkillDealtHealing.Dispatch(this ,healingResult);
        }
        
        protected void OnHealingDealtCumulative(HealingResult healingResult, int targetsCount)
        {
            Stats.Add(StatName.HealingDoneCumulative, healingResult.FinalHeal);
            
            Fight.Events.SkillDealtHealingCumulative.Dispatch(this ,healingResult, targetsCount);
        }

        public bool AddBuffToUnit(BuffSkillData buffSkillData, Unit targetUnit)
        {
            Buff buff = Fight.BuffFactory.CreateBuff(buffSkillData, this, targetUnit);

            if (buff == null) {
                return false;
            }
            
            // Example: a CCResist of 0.3 blocks the buff when the draw is below 0.3; the event
            // fires and false is returned without touching the buff manager.
            if (buff.IsCC) {
                double ccResist = targetUnit.GetTotalStatValue(StatName.CCResist);
                if (Fight.Random.Double(0, 1) < ccResist) {
                    Fight.Events.UnitResistedCC.Dispatch(targetUnit, this);
                    return false;
                }
            }
            
            bool added = targetUnit.BuffManager.AddBuff(buff);

            if (added && buff.StatName == StatName.AtkSpeed) {
                BuffSkillData buffSkillData2 = new BuffSkillData();
                buffSkillData2.Id = "SilentDpsBuff";
                buffSkillData2.Additive = true;
                buffSkillData2.BuffValueStat = StatName.Dps;
                buffSkillData2.Duration = -1;
                // Example: a Value of 0.25 gives 1 / 1.25 - 1 = -0.2, and a Value of -0.5 gives 1
                // / 0.5 - 1 = 1.
                double dpsMultiplier = (1 / (1 + buffSkillData.Value)) - 1;
                buffSkillData2.Value = dpsMultiplier;
                buffSkillData2.ValueIsPercentage = true;
                buffSkillData2.BuffValueSource = BuffValueSource.BuffValue;
                Buff buff2 = Fight.BuffFactory.CreateBuff(buffSkillData2, this, targetUnit);
                if (buff2 == null) {
                    throw new Exception("Failed to create SilentDpsBuff");
                }
                // The companion is permanent (Duration -1), cannot be dispelled, has the attack
                // speed buff as its parent and is added with AddBuffSilent.
                buff2.IsDispellable = false;
                buff2.SetParentBuff(buff);
                targetUnit.BuffManager.AddBuffSilent(buff2);
            }

            // The result reflects only the main buff; if the companion cannot be created, the
            // method throws instead.
            return added;
        }

        public override string ToString()
        {
            // object.ToString gives the runtime type name; _data must be set or the Id access
            // throws.
            return "[ Skill " + _data.Id + ", type:" + base.ToString() + "]";
        }
    }
}
