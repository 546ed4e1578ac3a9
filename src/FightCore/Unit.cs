/*
 * Represents one fighter and owns the parts that act for it: stats, movement, skills, items,
 * buffs, AI and pending incoming damage. Update advances those parts each tick while the unit is
 * alive. Damage and Heal turn a skill's raw amount into an hp change. They roll chances, apply
 * stat coefficients and let listeners on Fight.Events add bonus or shield amounts to a shared
 * result. GetTotalStatValue combines base stats with buff modifiers and caches the outcome per
 * stat until that stat is invalidated.
 */
using System;
using DalleMex.Game;
using UnityEngine;
using Constants = DalleMex.Game.Constants;

namespace DalleMex.FightCore
{
    public class Unit : IStats
    {
        public readonly UnitAI AI = new DoubleSkillAI();
        public readonly SkillManager SkillManager = new SkillManager();
        public readonly Items Items = new Items();
        public readonly BuffManager BuffManager = new BuffManager();
        public readonly IncomingDamageManager IncomingDamageManager = new IncomingDamageManager();

        public Stats Stats { get; private set; }

        public int Id;
        public int Team;
        public Fight Fight;
        public readonly UnitData Data;
        public readonly Mover Mover;
        /// <summary>
        /// Per-stat cache of GetTotalStatValue results; a stat counts as cached once Set, and is
        /// dropped by InvalidateStatCache or OnFightEnded.
        /// </summary>
        readonly Stats _statsCached;
        public readonly UnitStatus Status;
        /// <summary>
        /// The result of the Damage call in progress; the bonus handlers add into it while signals
        /// are dispatched, so it is a field rather than a local.
        /// </summary>
        DamageResult _damageResult;
        public ElementType ElementType;
        public ProfessionType ProfessionType;
        

        public Unit(UnitData unitData)
        {
            Data = unitData;
            Stats = new Stats();
            _statsCached = new Stats();
            Mover = new Mover(this);
            // UnitStatus reads Data.IsBoss and the BuffManager in its constructor, so Data must be
            // assigned first.
            Status = new UnitStatus(this);
            AI.Unit = this;
            SkillManager.Unit = this;
            Items.Unit = this;
            BuffManager.Unit = this;

            // OnIsMovingChanged uses Fight.Events, so Fight must be set before the unit first
            // starts or stops moving.
            Mover.IsMovingChanged.Add(OnIsMovingChanged);
            // Any base stat change drops that stat from the cache, so the next GetTotalStatValue
            // recomputes it.
            Stats.SignalStatChanged.Add(OnStatChanged);
        }


        public void Init()
        {
            // Loads Stats from this unit before the AI's Init runs.
            Stats.FromUnit(this);
            AI.Init();
        }


        public void Update(double deltaTime)
        {
            // dead unit update is not needed
            if (!Status.Alive)
            {
                // A dead unit does nothing at all, including the timeout of its pending incoming
                // damage.
                return;
            }

            // movement
            if (Status.CanMove)
            {
                // Movement is the only step gated here; stun, freeze or root stop it.
                Mover.Update(deltaTime);
            }

            // skill

            SkillManager.Update(deltaTime);

            // items
            Items.Update(deltaTime);

            // buff
            BuffManager.Update(deltaTime);
            IncomingDamageManager.Update(deltaTime);

            AI.Update(deltaTime);
        }


        void OnIsMovingChanged(bool isMoving)
        {
            if (isMoving)
            {
                Fight.Events.UnitStartedMove.Dispatch(this);
            }
            else
            {
                Fight.Events.UnitEndedMove.Dispatch(this);
            }
        }


        /// <summary>
        /// Runs the damage pipeline in a fixed order: miss, dodge, bonus-damage listeners, skill
        /// coefficient, received-damage coefficient, elemental coefficients, crit, armor,
        /// true-damage listeners, shields, a floor of 1, then the hp result. Each multiplier works
        /// on the running damage. Listener amounts collect separately in BonusDamage and are only
        /// added at the end, untouched by the coefficients.
        /// </summary>
        public DamageResult Damage(Projectile projectile, Skill skill, double damage, DamageParameters damageParameters)
        {
            _damageResult = new DamageResult();

            if (!Status.Alive)
            {
                _damageResult.IsTargetAlreadyDead = true;
                return _damageResult;
            }

            // The caster is the skill's owner; its stats drive hit, skill damage, element bonuses
            // and crit, while the target's own stats drive dodge, received-damage coefficients and
            // armor.
            var caster = skill.Unit;

            _damageResult.BaseDamage = damage;
            _damageResult.Target = this;
            _damageResult.Projectile = projectile;
            _damageResult.Skill = skill;
            _damageResult.Caster = caster;

            // the skill damage is not calculated yet!
            // These variables will be used in delegate execution below.
            Fight.Events.SignalDamageStarted.Dispatch(this, projectile, skill, damageParameters, _damageResult);

            // check if we dont miss
            if (damageParameters.CanMiss)
            {
                // Miss chance is the complement of the caster's hit chance; for example, HitChance
                // 0.9 gives 0.1. A miss returns before dodge is rolled, with no damage fields
                // filled.
                double missChance = 1d - caster.GetTotalStatValue(StatName.HitChance);
                if (Fight.Random.Double(0, 1) < missChance || damageParameters.ForceMiss)
                {
                    // Test-only hits skip the event but still report IsMiss.
                    if (!damageParameters.IsTestOnly)
                    {
                        Fight.Events.UnitMissed.Dispatch(this, projectile, skill);
                    }

                    _damageResult.IsMiss = true;

                    return _damageResult;
                }
            }

            // check if we dont dodge
            if (damageParameters.CanBeDodged)
            {
                var dodgeChance = GetTotalStatValue(StatName.DodgeChance);
                if (Fight.Random.Double(0, 1) < dodgeChance || damageParameters.ForceDodge)
                {
                    if (!damageParameters.IsTestOnly)
                    {
                        Fight.Events.UnitDodged.Dispatch(this, projectile, skill);
                    }

                    _damageResult.IsDodge = true;

                    return _damageResult;
                }
            }

            // OnBonusDamage is attached only for this dispatch. Listeners receive the signal and
            // dispatch extra amounts on it, which land in BonusDamage of this result.
            Fight.Events.SignalDamageBonus.Add(OnBonusDamage);
            Fight.Events.UnitDamageBonus.Dispatch(this, projectile, skill, _damageResult, damageParameters,
                Fight.Events.SignalDamageBonus);
            Fight.Events.SignalDamageBonus.Remove(OnBonusDamage);

            // bonus skill damage
            if (!skill.IsTriggerSkillType(TriggerSkillType.Basic))
            {
                // Example: SkillDamage 0.25 turns 100 into 125; basic attacks skip this step.
                var damageCoef = 1d;
                damageCoef += caster.GetTotalStatValue(StatName.SkillDamage);
                damage *= damageCoef;
            }
            
            // now each unit positive/negative reduction to all incoming damage
            var totalIncomingDamageCoef = 1d + GetTotalStatValue(StatName.RecievedDamageCoef);
            // Example: RecievedDamageCoef -0.2 makes the factor 0.8, so 125 becomes 100.
            damage *= totalIncomingDamageCoef;
            
            // elemental reduction
            if (damageParameters.IsElemental)
            {
                // The resistance is chosen by the caster's element (skill.Unit) and read from the
                // target's stats; a None caster keeps the factor at 1.
                var totalElementReduction = 1d;
                switch (skill.Unit.ElementType)
                {
                    case ElementType.Fire:
                        totalElementReduction += GetTotalStatValue(StatName.RecievedFireDamageCoef);
                        break;
                    case ElementType.Water:
                        totalElementReduction += GetTotalStatValue(StatName.RecievedWaterDamageCoef);
                        break;
                    case ElementType.Metal:
                        totalElementReduction += GetTotalStatValue(StatName.RecievedMetalDamageCoef);
                        break;
                    case ElementType.Sun:
                        totalElementReduction += GetTotalStatValue(StatName.RecievedSunDamageCoef);
                        break;
                    case ElementType.Moon:
                        totalElementReduction += GetTotalStatValue(StatName.RecievedMoonDamageCoef);
                        break;
                    case ElementType.None:
                        break;
                    default:
                        throw new Exception("Unhandled element: " + skill.Unit.ElementType);
                }
                
                damage *= totalElementReduction;
                
                // checking elemental bonus
                // The table has no entry for None, so a hit from or on a unit whose element is None
                // gets no table bonus.
                double bonusMultiplier = 1f;
                if (caster.ElementType != ElementType.None && ElementType != ElementType.None)
                {
                    // The table is indexed by attacker element first, then target element; the
                    // entry is added to 1, so 0.3 gives 1.3.
                    bonusMultiplier += Fight.ElementBonuses[caster.ElementType][ElementType];
                }
                // A target whose element is None gets no stat-based bonus against its element.
                switch (ElementType)
                {
                    case ElementType.None:
                        break;
                    case ElementType.Water:
                        bonusMultiplier += caster.GetTotalStatValue(StatName.BonusDamageAgainstWater);
                        break;
                    case ElementType.Fire:
                        bonusMultiplier += caster.GetTotalStatValue(StatName.BonusDamageAgainstFire);
                        break;
                    case ElementType.Metal:
                        bonusMultiplier += caster.GetTotalStatValue(StatName.BonusDamageAgainstMetal);
                        break;
                    case ElementType.Sun:
                        bonusMultiplier += caster.GetTotalStatValue(StatName.BonusDamageAgainstSun);
                        break;
                    case ElementType.Moon:
                        bonusMultiplier += caster.GetTotalStatValue(StatName.BonusDamageAgainstMoon);
                        break;
                    default:
                        throw new Exception("Error Unit.Damage encountered unknown element:" + ElementType);
                }

                // ElementBonus records the table bonus and the stat bonus together, but not the
                // resistance factor above.
                _damageResult.ElementBonus = bonusMultiplier;
                damage *= bonusMultiplier;
            }

            // roll the critical chance
            if (damageParameters.CanCrit)
            {
                double critChance = caster.GetTotalStatValue(StatName.CritChance);
                if (Fight.Random.Double(0, 1) < critChance || damageParameters.ForceCrit)
                {
                    // CritDamage is used as the full multiplier, not added to 1: 1.5 turns 100
                    // into 150.
                    var critDamageCoef = caster.GetTotalStatValue(StatName.CritDamage);
                    damage *= critDamageCoef;
                    _damageResult.IsCritical = true;
                    _damageResult.CriticalMult = critDamageCoef;
                }
            }

            if (damageParameters.IsReducedByArmor)
            {
                // calculate damage reduction
                double armor = GetTotalStatValue(StatName.Armor);
                // The reduction depends on the target's level, stars and coefficients as well as
                // armor, and comes back in percent.
                double armorReductionInPercents = FightUtils.CalculateArmorReduction(armor, Data.StarCoef, Data.Stars,
                    Data.AdvanceCoef, Data.Level);

                double damageMultiplier = 1d - (armorReductionInPercents / 100d); //e.g. 1  - 20%/100%

                // apply armor damage reduction
                damage *= damageMultiplier;
            }

            // This is the damage after all multipliers; amounts gathered from listeners stay
            // separate in BonusDamage.
            _damageResult.NonBonusDamage = damage;

            // Same pattern as the bonus dispatch above, but after armor, so these amounts are not
            // reduced by any coefficient.
            Fight.Events.SignalTrueDamageBonus.Add(OnBonusTrueDamage);
            Fight.Events.UnitTrueDamageBonus.Dispatch(this, projectile, skill, _damageResult, damageParameters,
                Fight.Events.SignalTrueDamageBonus);
            Fight.Events.SignalTrueDamageBonus.Remove(OnBonusTrueDamage);

            // calculate full final damage we would take
            _damageResult.FinalDamage = _damageResult.NonBonusDamage + _damageResult.BonusDamage;

            // let shields adjust the damage
            Fight.Events.SignalShieldBeforeDamage.Add(OnBonusTrueDamage);
            // Shield listeners also report through OnBonusTrueDamage, so a negative amount they
            // dispatch lowers BonusDamage and thus the final damage.
            Fight.Events.UnitShieldReceivedDamage.Dispatch(this, projectile, skill, _damageResult, damageParameters,
                Fight.Events.SignalShieldBeforeDamage);
            Fight.Events.SignalShieldBeforeDamage.Remove(OnBonusTrueDamage);

            // calculate full final damage we would take after shield swallowed some damage
            _damageResult.FinalDamage = _damageResult.NonBonusDamage + _damageResult.BonusDamage;

            // always do 1hp damage
            if (_damageResult.FinalDamage <= 1d)
            {
                // Even a fully absorbed hit, with FinalDamage 0 or below, still costs 1 hp.
                _damageResult.FinalDamage = 1d;
            }

            Fight.Events.UnitFinalDamageCalculated.Dispatch(this, projectile, skill, _damageResult);

            double hp = Stats.Hp;

            // check if would we die
            if (hp - _damageResult.FinalDamage < 0)
            {
                // Example: 30 hp against a 50 hit gives OverkillHp 20.
                _damageResult.OverkillHp = -(hp - _damageResult.FinalDamage);
            }

            // do final damage
            double newHp;
            // Test-only damage works out the outcome from a local copy of hp and leaves Stats.Hp
            // untouched. The kill flag is set here because the check further down reads Stats.Hp.
            if (damageParameters.IsTestOnly)
            {
                newHp = hp - _damageResult.FinalDamage;
                if (newHp < 0)
                {
                    _damageResult.IsTargetKilled = true;
                    newHp = 0; 
                }
            }
            else
            {
                Stats.Hp -= _damageResult.FinalDamage;
                newHp = Stats.Hp;
            }
            
            // HpTaken is the hp actually lost: with 30 hp and a 50 hit in test mode it is 30,
            // because newHp is clamped to 0.
            var hpTaken = hp - newHp;
            _damageResult.HpTaken = hpTaken;

            if (!damageParameters.IsTestOnly)
            {
                Fight.Events.UnitReceivedDamage.Dispatch(this, projectile, skill, _damageResult);
            }

            // This reads the live hp, so in test mode, where the unit was alive on entry, Die is
            // never called.
            if (Stats.Hp <= 0)
            {
                _damageResult.IsTargetKilled = true;
                Die(skill);
            }

            return _damageResult;
        }


        void OnBonusDamage(double bonusDamage)
        {
            _damageResult.BonusDamage += bonusDamage;
        }


        void OnBonusTrueDamage(double bonusDamage)
        {
            _damageResult.BonusDamage += bonusDamage;
        }


        void OnShieldDamage(double bonusDamage)
        {
            _damageResult.BonusDamage += bonusDamage;
        }


        /// <summary>
        /// Heal can always crit, using the caster's CritChance and CritDamage as Damage does. It
        /// has no test-only or forced options, and a dead target is not healed.
        /// </summary>
        public HealingResult Heal(Projectile projectile, Skill skill, double heal)
        {
            var healingResult = new HealingResult();
            if (!Status.Alive)
            {
                healingResult.IsTargetAlreadyDead = true;
                return healingResult;
            }

            var caster = skill.Unit;

            healingResult.Caster = caster;
            healingResult.Target = this;
            healingResult.Skill = skill;
            healingResult.BaseHeal = heal;

            // roll the critical chance
            var isCriticalHit = false;
            double critChance = caster.GetTotalStatValue(StatName.CritChance);
            if (Fight.Random.Double(0, 1) < critChance)
            {
                var critDamageCoef = caster.GetTotalStatValue(StatName.CritDamage);
                heal *= critDamageCoef;
                isCriticalHit = true;

                healingResult.IsCritical = true;
                healingResult.CriticalMult = critDamageCoef;
            }

            healingResult.FinalHeal = heal;

            var hp = Stats.Hp;
            Stats.Hp += heal;
            var newHp = Stats.Hp;

            // HpRestored is read back from Stats.Hp before and after the change. Any limit that
            // Stats applies to hp shows here, unlike in FinalHeal.
            var hpRestored = newHp - hp;
            healingResult.HpRestored = hpRestored;

            Fight.Events.UnitReceivedHeal.Dispatch(this, projectile, skill, healingResult);

            return healingResult;
        }


        /// <summary>
        /// Buffs are removed before the death event is dispatched.
        /// </summary>
        public void Die(Skill skill)
        {
            BuffManager.RemoveAllBuffs();
            Fight.Events.UnitDied.Dispatch(this, skill);
        }
        

        /// <summary>
        /// The order is: base stat, plus flat buff amounts, then percentage buffs applied to that
        /// sum; a direct override from buffs replaces the whole result. The value is cached, so a
        /// buff change is only seen after InvalidateStatCache for that stat.
        /// </summary>
        public double GetTotalStatValue(StatName statName)
        {
            if (_statsCached.IsSet(statName))
            {
                return _statsCached.GetValue(statName);
            }
            
            double value = Stats.GetValue(statName);
            // additive buffs are added always
            value += BuffManager.GetAdditiveStatValue(statName);
            value = BuffManager.GetAdditivePercentageStatValue(statName, value);
            // Look for direct overrides
            bool hasDirectOverride;
            var directOverride = BuffManager.GetDirectStatValue(statName, out hasDirectOverride);
            if (hasDirectOverride)
            {
                value = directOverride;
            }

            _statsCached.Set(statName, value);

            return value;
        }


        public void OnFightEnded()
        {
            var hp = Stats.Hp;
            // Example: 400 hp left, HpMax 1000 and a regen constant of 0.1 store 500 as the hp for
            // the next fight.
            var hpWithRegen = hp + (Data.HpMax * Constants.Instance.fight_wave_hp_regen);
            Data.Hp = hpWithRegen;
            Data.Energy = Stats.Energy;
	        Data.DamageDealt = Stats.GetValue(StatName.TotalDamageDone);
	        Data.HealingDealt = Stats.GetValue(StatName.TotalHealingDone);
            BuffManager.RemoveAllBuffs();
            // All cached totals are dropped because the buffs they included are gone.
            _statsCached.ResetAll();
        }


        void OnStatChanged(StatName statName)
        {
            InvalidateStatCache(statName);
        }


        public void InvalidateStatCache(StatName statName)
        {
            _statsCached.Reset(statName);
        }

        public override string ToString()
        {
            return string.Format("[ Unit {0}, team:{1}, hp:{2}/{3}, x:{4}]", Id, Team, Stats.Hp, Stats.HpMax, Mover.X);
        }
    }
}
