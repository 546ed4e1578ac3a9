/*
 * Combines a weapon's static definition with its per-instance session data (level, xp, equipping
 * hero) and derives stats from both. SetSession and SetDefinition must both run before Calculate,
 * which reads the session level and the definition, fills BasicStats and sets XpForFuse from the
 * level table. The stat getters then merge these base stats with the definition's advanced stats,
 * and GetNextLevelByXP walks the level table to find how far an xp total reaches.
 */
using System.Collections.Generic;
using System;
using Shared.Utils;
using DalleMex.Common;
using DalleMex.CatsApplication;
using DalleMex.FightCore;
using Stats = DalleMex.FightCore.Stats;

namespace DalleMex.Game {

    public class WeaponData : IWeaponDataReadOnly {
        public int InstId { get; private set; }
        public string DefId { get; private set; }
        /// <summary>
        /// Falls back to 0 when no definition has been set; QualityType and QualityInt fall back to
        /// defaults in the same way.
        /// </summary>
        public int def_id { get { return Definition?.def_id ?? 0; } }
        public WeaponDefData Definition { get; private set; }
        public Stats BasicStats { get; }
        public QualityType QualityType { get { return Definition?.QualityType ?? QualityType.Default; } }
        public int QualityInt { get { return Definition?.QualityInt ?? 0; } }

        private WeaponSessionData _session;

        private WeaponLevelDefData _levelDefinition;

        public WeaponData() {
            BasicStats = new Stats();
        }

        public void SetSession(WeaponSessionData session) {
            InstId = session.InstId;
            _session = session;
        }

        /// <summary>
        /// Raises a session level below 1 to 1 and writes it back to the session. When the level
        /// table has no entry, Dps and XpForFuse keep their previous values, while range, attack
        /// speed, energy and hit chance are still set. Example: upgrade_cost_coef 1.5 and
        /// xp_for_fuse 101 give XpForFuse = ceil(151.5) = 152.
        /// </summary>
        public void Calculate(DefinitionsModel definitionsModel) {
            if (_session.Level < 1) {
                _session.Level = 1;
            }

            _levelDefinition = definitionsModel.WeaponLevelsDefModel.GetDefinition(_session.Level);
            if (_levelDefinition != null) {
                double dps = CalculateDps(definitionsModel, _session.Level);
                BasicStats.Set(StatName.Dps, dps);
                
                XpForFuse = (long)Math.Ceiling(Definition.upgrade_cost_coef * _levelDefinition.xp_for_fuse);
            }
            BasicStats.Set(StatName.Range, Definition.range);
            BasicStats.Set(StatName.AtkSpeed, Definition.attack_speed);
            BasicStats.Set(StatName.EnergyPerBasicAttack, Definition.energy_per_basic_attack);
            BasicStats.Set(StatName.HitChance, Definition.hit_chance);
        }

        /// <summary>
        /// Leaves BasicStats unchanged. It returns ceil(dps_coef × level dps) for the given level,
        /// or the currently stored Dps when that level has no entry, so callers can preview other
        /// levels.
        /// </summary>
        public double CalculateDps(DefinitionsModel definitionsModel, int level) {
            double dps = BasicStats.GetValue(StatName.Dps);
            WeaponLevelDefData levelDefinition = definitionsModel.WeaponLevelsDefModel.GetDefinition(level);
            if (levelDefinition != null) {
                dps = Math.Ceiling(Definition.dps_coef * levelDefinition.dps);
            }

            return dps;
        }

        public SkillDefData BasicAttack => Definition.BasicAttack;

        /// <summary>
        /// InstId is 0 for a freshly constructed WeaponData and for sessions created without a new
        /// instance id.
        /// </summary>
        public bool IsEmpty() {
            return InstId == 0;
        }

        public string GetName() {
            return Definition.name;
        }

        public int GetMaxLevel() {
            return 100;
        }

        /// <summary>
        /// Returns 1 when there is no session or the stored level is below 1.
        /// </summary>
        public int GetLevel() {
            int level = _session != null ? _session.Level : 1;
            if (level < 1) {
                level = 1;
            }
            return level;
        }

        public string GetIcon() {
            return Definition.icon;
        }

        public WeaponType GetWeaponType() {
            return (WeaponType)Enum.Parse(typeof(WeaponType), Definition.type);
        }

        /// <summary>
        /// Returns an empty list before Calculate has set the level definition, or when the selling
        /// price is 0 or less.
        /// </summary>
        public List<Reward> GetSellRewards(IRewardsModel rewardsModel) {
            List<Reward> rewards = new List<Reward>();
            if (_levelDefinition != null && _levelDefinition.selling_price > 0) {
                rewards.Add(
                    new Reward {
                        RewardType = RewardType.Currencies,
                        TypeId = rewardsModel.GetRewardDefId(RewardType.Currencies, _levelDefinition.selling_currency),
                        Amount = _levelDefinition.selling_price
                        }
                    );
            }
            return rewards;
        }

        /// <summary>
        /// Recursively spends xp on successive levels. Example with coefficient 1: level 3 with 250
        /// xp, where level 4 costs 100 and level 5 costs 200, moves to level 4 with 150 xp left and
        /// ExpsPercent 0.75. When the next level has no entry, ExpsPercent stays 0 and the leftover
        /// xp is kept.
        /// </summary>
        public NextLevelData GetNextLevelByXP(int level, long exps, DefinitionsModel definitionsModel) { 
            NextLevelData result = new NextLevelData();
            result.Level = level;
            result.Exps = exps;
            WeaponLevelDefData next = definitionsModel.WeaponLevelsDefModel.GetDefinition(level + 1);
            if (next != null) {
                long needEps = (long)Math.Ceiling(Definition.upgrade_cost_coef * next.xp);
                if (exps >= needEps) {
                    return GetNextLevelByXP(level + 1, exps - needEps, definitionsModel);
                }
                else {
                    result.ExpsPercent = (float)exps / (float)needEps;
                }
            }
            return result;
        }

        public struct NextLevelData {
            public int Level;
            public long Exps;
            public float ExpsPercent; // 0 - 1
        }

        /// <summary>
        /// Needs a session; 0 marks the weapon as unequipped, as IsEquipped checks for a value
        /// above 0.
        /// </summary>
        public void SetEquipped(int heroId) {
            _session.EquippedBy = heroId;
        }

        public bool IsEquipped() {
            return _session != null && _session.EquippedBy > 0;
        }

        public int EquippedBy() {
            return _session?.EquippedBy ?? 0;
        }

        public void SetDefinition(WeaponDefData definition) {
            DefId = definition.id_weapon;
            Definition = definition;
        }

        public long XpForFuse { get; private set; }

        /// <summary>
        /// Adds the base stat plus advanced stats that are flat, meaning neither flagged as a
        /// percentage nor percentage by default; percentage stats are handled by GetBonusStatValue.
        /// </summary>
        public double ApplyStat(double heroStat, StatName statName) {
            heroStat += BasicStats.GetValue(statName);
            if (AdvancedStats.ContainsKey(statName)) {
                foreach (StatData statData in AdvancedStats[statName]) {
                    double statValue = statData.Value;
                    if (!statData.IsPercentage && !statData.Definition.percentage_by_default)
                    {
                        heroStat += statValue;
                    }
                }
            }
            return heroStat;
        }

        /// <summary>
        /// A percentage-by-default stat replaces the running total only when it is larger, while
        /// other percentage stats add to the total, so the result depends on list order when both
        /// kinds occur. Example: 10 then 20 by default, followed by 5 flagged, gives 25.
        /// </summary>
        public double GetBonusStatValue(StatName statName) {
            double bonusStatValue = 0;
            if (AdvancedStats.ContainsKey(statName)) {
                foreach (StatData statData in AdvancedStats[statName]) {
                    if (statData.Definition.percentage_by_default)
                    {
                        if (statData.Value > bonusStatValue)
                        {
                            bonusStatValue = statData.Value;
                        }
                    }
                    else if (statData.IsPercentage)
                    {
                        bonusStatValue += statData.Value;
                    }
                }
            }
            return bonusStatValue;
        }

        public List<SkillDefData> PassiveSkills => Definition.PassiveSkills;

        public SkillDefData SpecialSkill => Definition.SpecialSkill;

        /// <summary>
        /// Keyed by stat name; each entry can hold several values, mixing flat and percentage
        /// kinds.
        /// </summary>
        public Dictionary<StatName, List<StatData>> AdvancedStats => Definition.Stats;

        public long Xp { get => _session.Xp; set => _session.Xp = value; }

        public string GetProfessionIcon() {
            return WeaponsDefModel.GetProfessionIcon(GetWeaponType());
        }
    }
}
