/*
 * Builds one hero's view from a static definition, an optional per-player session and an optional
 * weapon, and derives its fight stats from them. SetDefinition and SetSessionData must both run
 * before most getters, because many members read _definition or _session without a null check.
 * Calculate combines profession level tables, advancing and star coefficients, equipped items and
 * the weapon into Stats, Power and ArmorReduction, plus next-level values in NextStats. Callers
 * then read these through GetStatValue, GetNextLevelStatValue and the properties. Stats and
 * NextStats are reused, so each Calculate call overwrites the previous results.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DalleMex.CatsApplication;
using DalleMex.FightCore;
using Stats = DalleMex.FightCore.Stats;

namespace DalleMex.Game
{
    public class HeroData : IHeroDataReadOnly
    {
        /// <summary>
        /// Returned by def_id when no definition is set; it also matches the InstId value that
        /// IsFake treats as having no session.
        /// </summary>
        public const int EMPTY_HERO_ID = 0;
        private WeaponData _weaponData;
        private HeroDefData _definition;
        private HeroSessionData _session;
        /// <summary>
        /// Current-level stats that Calculate writes in full on each call. Values stay at whatever
        /// the Stats constructor leaves until Calculate has run.
        /// </summary>
        private Stats Stats;
        /// <summary>
        /// Next-level values: only Dps, Armor and Hp are written, and all three are 0 when there is
        /// no next level.
        /// </summary>
        private Stats NextStats;
        /// <summary>
        /// Each instance has its own map, so the duplicate check in SetSessionData only compares
        /// against ids this same object registered.
        /// </summary>
        private Dictionary<string, HeroData> AllMap = new Dictionary<string, HeroData>();

        public HeroData()
        {
            Stats = new Stats();
            NextStats = new Stats();
        }

        public bool IsLockedByCampaign => HasLock(HeroLock.Campaign);
        public bool IsLockedForAltar => HasLock(HeroLock.TrainingCamp) || HasLock(HeroLock.Campaign);
        public bool IsLockedForEvolve => HasLock(HeroLock.TrainingCamp) || HasLock(HeroLock.Campaign);

        public int InstId { get; private set; }
        public int PlayerId { get; private set; }
        public string UniqueId { get; private set; }
        public string DefId { get; private set; }
        public int def_id => _definition?.def_id ?? EMPTY_HERO_ID;

        /// <summary>
        /// Reads InstId and PlayerId from the session and joins them as "PlayerId_InstId", so
        /// player 7 with instance 42 gives "7_42".
        /// </summary>
        public void SetSessionData(HeroSessionData session)
        {
            _session = session;
            InstId = session.InstId;
            PlayerId = session.PlayerId;
            UniqueId = PlayerId + "_" + InstId;
            if (AllMap.ContainsKey(UniqueId))
            {
                throw new Exception("Duplicate Hero.UniqueId created!");
            }

            // UnsetSession does not remove this entry, so giving this object another session with
            // the same player and instance ids throws.
            AllMap.Add(UniqueId, this);
        }

        /// <summary>
        /// After this call IsFake returns true and GetLevel returns 1. Members that use _session
        /// directly, such as HasLock or Calculate, will then fail.
        /// </summary>
        public void UnsetSession()
        {
            InstId = 0;
            PlayerId = -1;
            UniqueId = string.Empty;
            _session = null;
        }

        public void SetDefinition(HeroDefData def)
        {
            DefId  = def.id;
            _definition = def;
        }

        public HeroDefData GetDefinition()
        {
            return _definition;
        }

        /// <summary>
        /// True before any session is set and after UnsetSession, since both leave InstId at 0.
        /// </summary>
        public bool IsFake()
        {
            return InstId == 0;
        }

        public bool IsBoss()
        {
            return _definition.IsBoss;
        }

        public int MaxLevel { get; private set; }
        public double Power { get; private set; }
        public float ArmorReduction { get; private set; }
        public double NextLevelPower { get; private set; }
        public float NextLevelArmorReduction { get; private set; }
        /// <summary>
        /// False when there is no session, so GetNextLevelDefinition then moves on to the level + 1
        /// branch.
        /// </summary>
        public bool IsAdvanceNeeded => _session != null && _session.IsAdvanceNeeded;
        public ProfessionType Profession => _definition.profession.ToEnum<ProfessionType>();
        public IWeaponDataReadOnly WeaponData => _weaponData;

        public int GetLevel()
        {
            // Without a session the hero is reported as level 1.
            return _session != null ? _session.Level : 1;
        }
        
        public int GetStars()
        {
            // The star count is the definition's base stars plus the session's evolve steps; for
            // example, 3 base stars and EvolveLevel 2 give 5.
            return _session != null ? _definition.stars + _session.EvolveLevel : _definition.stars;
        }

        /// <summary>
        /// Inverse of GetStars: with 3 base stars, SetStars(5) stores EvolveLevel 2. This needs a
        /// session.
        /// </summary>
        public void SetStars(int stars)
        {
            _session.EvolveLevel = stars - _definition.stars;
        }
        
        public int GetTier()
        {
            return _definition.tier;
        }

        public string GetAssetId()
        {
            return _definition != null ? _definition.sprite : null;
        }

        public string GetName()
        {
            return _definition.name;
        }

        public string GetAnimation()
        {
            return _definition.animation;
        }

        public string GetIcon()
        {
            return _definition.icon;
        }

        public string GetProfession()
        {
            return _definition.profession;
        }
        
        /// <summary>
        /// Maps the stored profession string to a display label, and any other string gives "None".
        /// </summary>
        public string GetProfessionName()
        {
            switch (_definition.profession)
            {
                case "Mage":
                    return "Cannoneer";
                case "Support":
                    return "Support";
                case "Ranger":
                    return "Hunter";
                case "Warrior":
                    return "Fighter";
            }
            return "None";
        }

        /// <summary>
        /// Uses the hero's current session level to pick the currency row. Each of the three
        /// currency slots and the star-based bonus adds a reward only when its amount is above
        /// zero, so the list holds up to four entries.
        /// </summary>
        public List<Reward> GetDissasembleRewards(DefinitionsModel definitionsModel, RewardsModel rewardsModel)
        {
            var rewards = new List<Reward>();
            var lvlDef = definitionsModel.DisassembleRewardDefModel.GetDefinition(_session.Level);
            if (lvlDef.currency_1_amount > 0)
            {
                var r = new Reward();
                r.RewardType = RewardType.Currencies;
                r.TypeId = rewardsModel.GetRewardDefId(RewardType.Currencies, lvlDef.currency_1_id);
                r.Amount = lvlDef.currency_1_amount;
                rewards.Add(r);    
            }
            if (lvlDef.currency_2_amount > 0)
            {
                var r = new Reward();
                r.RewardType = RewardType.Currencies;
                r.TypeId = rewardsModel.GetRewardDefId(RewardType.Currencies, lvlDef.currency_2_id);
                r.Amount = lvlDef.currency_2_amount;
                rewards.Add(r);
            }
            if (lvlDef.currency_3_amount > 0)
            {
                var r = new Reward();
                r.RewardType = RewardType.Currencies;
                r.TypeId = rewardsModel.GetRewardDefId(RewardType.Currencies, lvlDef.currency_3_id);
                r.Amount = lvlDef.currency_3_amount;
                rewards.Add(r);
            }
            
            // The bonus row is chosen by current stars, including evolve steps, and a missing row
            // simply adds nothing.
            var bonusDef = definitionsModel.HeroDisassembleBonusDefinitions.GetDefinition(GetStars(), true, false);
            if (bonusDef != null && bonusDef.currency_amount > 0)
            {
                var r = new Reward();
                r.RewardType = RewardType.Currencies;
                r.TypeId = rewardsModel.GetRewardDefId(RewardType.Currencies, bonusDef.currency_id);
                r.Amount = bonusDef.currency_amount;
                rewards.Add(r);
            }
            return rewards;
        }

        public void EquipItem(int itemId, ItemType type)
        {
            _session.Equipment.EquipItem(itemId, type);
        }

        public int GetEquippedItemId(ItemType type)
        {
            return _session.Equipment.GetItemIdByType(type);
        }

        /// <summary>
        /// Tries the item types in Enum.GetValues order, which is ascending value, and returns the
        /// first type whose slot holds the given id. If no slot matches, it returns None.
        /// </summary>
        public ItemType GetEquippedItemType(int itemDefId)
        {
            foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
            {
                if (itemDefId == GetEquippedItemId(type))
                {
                    return type;
                }
            }

            return ItemType.None;
        }

        public string GetDefaultWeaponId()
        {
            return _definition.weapon_id;
        }

        /// <summary>
        /// Clears both the local weapon and the session record. A later Calculate then falls back
        /// to the definition's default weapon.
        /// </summary>
        public void UnEquipWeapon()
        {
            _weaponData = null;
            _session.Equipment.UnEquipWeapon();
        }

        /// <summary>
        /// With withSaveSession false, only the in-memory weapon changes, so GetWeaponId still
        /// reports the session's stored weapon id.
        /// </summary>
        public void EquipWeapon(WeaponData weaponData, bool withSaveSession = true)
        {
            this._weaponData = weaponData;
            if (withSaveSession)
            {
                _session.Equipment.EquipWeapon(weaponData.InstId);
            }
        }

        public bool HasLock(HeroLock lockId)
        {
            return _session.HasLock((int)lockId);
        }

        public List<HeroLock> GetLocks()
        {
            List<HeroLock> locks = new List<HeroLock>();
            foreach (HeroLockSessionData sessionData in _session.Locks)
            {
                locks.Add((HeroLock)sessionData.LockType);
            }

            return locks;
        }

        /// <summary>
        /// The session is changed only when the state actually flips, so setting an existing lock
        /// again does not add it twice, and removing an absent lock is a no-op.
        /// </summary>
        public void ChangeHeroLock(HeroLock lockId, bool value)
        {
            bool currentLockValue = HasLock(lockId);
            if (!currentLockValue && value)
            {
                _session.AddLock((int) lockId);
            }

            if (currentLockValue && !value)
            {
                _session.RemoveLock((int) lockId);
            }
        }
        
        public int GetWeaponId()
        {
            // Returns 0 when there is no session.
            return _session?.Equipment.WeaponId ?? 0;
        }

        public WeaponType GetWeaponType()
        {
            // Parses the profession string as a WeaponType name, and Enum.Parse throws if the name
            // is not one of that enum's members.
            return (WeaponType) Enum.Parse(typeof(WeaponType), _definition.profession);
        }

        /// <summary>
        /// A definition element that cannot be converted is logged and treated as None instead of
        /// throwing.
        /// </summary>
        public ElementType GetElement()
        {
            try
            {
                return _definition.element.ToEnum<ElementType>();
            }
            catch
            {
                Log.Warning("Unknown element: " + _definition.element);
                return ElementType.None;
            }
        }

        public string GetElementIcon(ElementIconType elementIconType = ElementIconType.Full)
        {
            return HeroDefModel.GetElementIconId(GetElement(), elementIconType);
        }

        public string GetProfessionIcon()
        {
            return HeroDefModel.GetProfessionIconId(Profession);
        }
        
        public float GetDpsScore()
        {
            return _definition.DpsScore;
        }

        public float GetHpScore()
        {
            return _definition.HpScore;
        }

        public float GetArmorScore()
        {
            return _definition.ArmorScore;
        }
        
        public List<SkillDefData> Skills => _definition.Skills;
        public List<SkillDefData> LeaderSkills => _definition.LeaderSkills;
        
        public string ElementString => _definition.element;

        public float Scale => _definition.scale;
        
        /// <summary>
        /// Needs both _session and _definition. Current values use the session level, and
        /// next-level values use the row from GetNextLevelDefinition with the level + 1 advancing
        /// row.
        /// </summary>
        public void Calculate(
            DefinitionsModel definitionsModel, 
            IHeroModel heroModel, 
            IItemModel itemModel,
            IWeaponModel weaponModel)
        {
            int maxLevel = heroModel.MaxHeroLevel();
            ProfessionType professionType = _definition.profession.ToEnum<ProfessionType>();

            LevelDefData levelData = null;
            LevelDefData nextLevel = null;

            // The ranger row is fetched for every profession because ClaculatePower uses its
            // hp/dps ratio to convert dps into hp-equivalent power.
            LevelDefData rangerLevelDefData = definitionsModel.RangerLevelsDefModel.GetDefinition(_session.Level);
            LevelDefData rangerNextLevel = GetNextLevelDefinition(maxLevel, definitionsModel.RangerLevelsDefModel);

            switch (professionType)
            {
                case ProfessionType.Warrior:
                    levelData = definitionsModel.WarriorLevelsDefModel.GetDefinition(_session.Level);
                    nextLevel = GetNextLevelDefinition(maxLevel, definitionsModel.WarriorLevelsDefModel);
                    break;
                case ProfessionType.Mage:
                    levelData = definitionsModel.MageLevelsDefModel.GetDefinition(_session.Level);
                    nextLevel = GetNextLevelDefinition(maxLevel, definitionsModel.MageLevelsDefModel);
                    break;
                case ProfessionType.Ranger:
                    levelData = rangerLevelDefData;
                    nextLevel = rangerNextLevel;
                    break;
                case ProfessionType.Support:
                    levelData = definitionsModel.SupportLevelsDefModel.GetDefinition(_session.Level);
                    nextLevel = GetNextLevelDefinition(maxLevel, definitionsModel.SupportLevelsDefModel);
                    break;
            }

            float star_coef = definitionsModel.ConstantDefModel.Constants.star_coef;
            
            float nextLevelCoef = 0;
            float nextLevelAdvanceCoef = 0;
            // If no advancing row exists for level + 1 at the current stars, the hero has no next
            // step. nextLevel is then cleared, and all next-level outputs end up 0.
            HeroAdvancingData advDef = definitionsModel.HeroAdvancingDefModel.GetDefinition(_session.Level + 1, true, GetStars(), false);
            
            if (advDef != null)
            {
                nextLevelAdvanceCoef = advDef.advance_coef;
                nextLevelCoef = CalculateCoef(nextLevelAdvanceCoef, star_coef);
            }
            else
            {
                nextLevel = null;
            }

            // advance stats always for current level
            var currentLevelAdvanceDef1 = definitionsModel.HeroAdvancingDefModel.GetDefinition(_session.Level, IsAdvanceNeeded, GetStars(), true);
            // When no advancing row is found for the current level, the advance coefficient
            // defaults to 1.
            var advanceCoef = currentLevelAdvanceDef1 != null ? currentLevelAdvanceDef1.advance_coef : 1;
            // The combined multiplier is advance_coef * star_coef^(stars - 1). For example,
            // advance 1.5, star_coef 1.2 and 3 stars give 1.5 * 1.44 = 2.16, while a 1-star hero
            // uses only the advance coefficient.
            var coef = CalculateCoef(advanceCoef, star_coef);

            // Each base stat is rounded up from row value * definition coefficient * combined
            // coefficient; for example, row dps 100, dps_coef 1.1 and coef 2.16 give ceil(237.6) =
            // 238.
            var dps = ClaculateDps(levelData, coef);
            var health = CalculateHealth(levelData, coef);
            var armor = CalculateArmor(levelData, coef);

            double nextLevelDps = 0;
            double nextLevelArmor = 0;
            double nextLevelHealth = 0;

            if (nextLevel != null)
            {
                nextLevelDps = ClaculateDps(nextLevel, nextLevelCoef);
                nextLevelArmor = CalculateArmor(nextLevel, nextLevelCoef);
                nextLevelHealth = CalculateHealth(nextLevel, nextLevelCoef);
            }

            double itemArmor = 0;
            double itemNextLevelArmor = 0;
            
            // Item Health and Dps are added as flat amounts, while item Armor values are summed
            // into a percentage applied afterwards. None slots, empty slots with id 0 and items
            // reported as empty are skipped.
            foreach (ItemType itemType in Enum.GetValues(typeof(ItemType)))
            {
                if (itemType == ItemType.None)
                {
                    continue;
                }
                
                int itemId = GetEquippedItemId(itemType);

                if (itemId != 0)
                {
                    ItemData item = itemModel.GetItemsById(itemId);
                    if (item.IsEmpty())
                    {
                        continue;
                    }

                    itemArmor += item.Armor;
                    health += item.Health;
                    dps += item.Dps;

                    // Equipment stays the same across a level-up, so the same item bonuses are
                    // added to the next-level figures.
                    if (nextLevel != null)
                    {                   
                        itemNextLevelArmor += item.Armor;
                        nextLevelHealth += item.Health;
                        nextLevelDps += item.Dps;                        
                    }
                }
            }

            // Armor is scaled by the item percentage total; for example, 200 base armor with items
            // giving 10 and 15 becomes 200 * 1.25 = 250.
            armor *= 1d + itemArmor / 100d;
            nextLevelArmor *= 1d + itemNextLevelArmor / 100d;
            
            //weapon stats
            var weaponData = _weaponData;
            // With no equipped weapon, the definition's default weapon is used, so every hero gets
            // weapon modifiers applied.
            if (weaponData == null)
            {
                weaponData = weaponModel.GetDefaultWeapon(_definition.weapon_id) as WeaponData;
            }

            dps = weaponData.ApplyStat(dps, StatName.Dps);            
            Stats.Set(StatName.Dps, dps);
            
            health = weaponData.ApplyStat(health, StatName.Hp);            
            Stats.Set(StatName.Hp, health);
            
            armor = weaponData.ApplyStat(armor, StatName.Armor);            
            Stats.Set(StatName.Armor, armor);
            
            Stats.Set(StatName.AdvanceCoef, advanceCoef);
            Stats.Set(StatName.AtkSpeed, weaponData.ApplyStat(_definition.attack_speed, StatName.AtkSpeed));
            Stats.Set(StatName.CritChance, weaponData.ApplyStat(_definition.critical_chance, StatName.CritChance));
            Stats.Set(StatName.CritDamage, weaponData.ApplyStat(_definition.critical_coef, StatName.CritDamage));
            Stats.Set(StatName.MoveSpeed, weaponData.ApplyStat(_definition.movement_speed, StatName.MoveSpeed));
            Stats.Set(StatName.DodgeChance, weaponData.ApplyStat(_definition.dodge_chance, StatName.DodgeChance));
            Stats.Set(StatName.CCResist, weaponData.ApplyStat(_definition.cc_resist, StatName.CCResist));
            Stats.Set(StatName.HitChance, weaponData.ApplyStat(_definition.hit_chance, StatName.HitChance));
            Stats.Set(StatName.Range, weaponData.ApplyStat(_definition.range, StatName.Range));
            
            // These stats have no hero base value, so they start from 0 and carry only what the
            // weapon adds.
            Stats.Set(StatName.MaxHp, weaponData.ApplyStat(0, StatName.MaxHp));
            Stats.Set(StatName.SkillDamage, weaponData.ApplyStat(0, StatName.SkillDamage));
            Stats.Set(StatName.RecievedDamageCoef, weaponData.ApplyStat(0, StatName.RecievedDamageCoef));
            Stats.Set(StatName.RecievedFireDamageCoef, weaponData.ApplyStat(0, StatName.RecievedFireDamageCoef));
            Stats.Set(StatName.RecievedWaterDamageCoef, weaponData.ApplyStat(0, StatName.RecievedWaterDamageCoef));
            Stats.Set(StatName.RecievedMetalDamageCoef, weaponData.ApplyStat(0, StatName.RecievedMetalDamageCoef));
            Stats.Set(StatName.RecievedSunDamageCoef, weaponData.ApplyStat(0, StatName.RecievedSunDamageCoef));
            Stats.Set(StatName.RecievedMoonDamageCoef, weaponData.ApplyStat(0, StatName.RecievedMoonDamageCoef));

            Stats.Set(StatName.BonusDamageAgainstFire, weaponData.ApplyStat(0, StatName.BonusDamageAgainstFire));
            Stats.Set(StatName.BonusDamageAgainstWater, weaponData.ApplyStat(0, StatName.BonusDamageAgainstWater));
            Stats.Set(StatName.BonusDamageAgainstMetal, weaponData.ApplyStat(0, StatName.BonusDamageAgainstMetal));
            Stats.Set(StatName.BonusDamageAgainstSun, weaponData.ApplyStat(0, StatName.BonusDamageAgainstSun));
            Stats.Set(StatName.BonusDamageAgainstMoon, weaponData.ApplyStat(0, StatName.BonusDamageAgainstMoon));
            
            Stats.Set(StatName.Shield, weaponData.ApplyStat(0, StatName.Shield));
            Stats.Set(StatName.EnergyPerBasicAttack, weaponData.ApplyStat(0, StatName.EnergyPerBasicAttack));
            
            Stats.Set(StatName.RelativeHp, weaponData.ApplyStat(0, StatName.RelativeHp));
            Stats.Set(StatName.TrueDamage, weaponData.ApplyStat(0, StatName.TrueDamage));

            //calculate next level stats
            if (nextLevel != null)
            {
                // Next-level values get the same weapon modifiers as current ones, so the
                // difference between them comes only from level and advance changes.
                nextLevelArmor = weaponData.ApplyStat(nextLevelArmor, StatName.Armor);                
                nextLevelHealth = weaponData.ApplyStat(nextLevelHealth, StatName.Hp);                
                nextLevelDps = weaponData.ApplyStat(nextLevelDps, StatName.Dps);
            }
            
            ArmorReduction = FightUtils.CalculateArmorReduction(armor, star_coef, GetStars(), advanceCoef, _session.Level);
            // Power uses the ranger row for the current level no matter what the hero's profession
            // is.
            Power = ClaculatePower(dps, health, ArmorReduction, rangerLevelDefData);

            if (nextLevel == null)
            {
                nextLevelDps = 0;
                nextLevelArmor = 0;
                nextLevelHealth = 0;
                NextLevelArmorReduction = 0;
                NextLevelPower = 0;
            }
            else
            {
                NextLevelArmorReduction = FightUtils.CalculateArmorReduction(nextLevelArmor, star_coef, GetStars(), nextLevelAdvanceCoef, _session.Level + 1);
                NextLevelPower = ClaculatePower(nextLevelDps, nextLevelHealth, NextLevelArmorReduction, rangerNextLevel);
                // The next-level armor reduction is computed as an absolute value for
                // NextLevelPower, then stored as the gain over the current value.
                NextLevelArmorReduction -= ArmorReduction;
            }
            
            NextStats.Set(StatName.Dps, nextLevelDps);            
            NextStats.Set(StatName.Armor, nextLevelArmor);            
            NextStats.Set(StatName.Hp, nextLevelHealth);
            // MaxLevel comes from the current advancing row, and it is 0 when no row was found.
            MaxLevel = currentLevelAdvanceDef1 != null ? currentLevelAdvanceDef1.max_level : 0;
        }

        /// <summary>
        /// When an advance is pending, the "next" row is the current level's row, because advancing
        /// keeps the level and only the advance coefficient changes. Otherwise it is level + 1
        /// below maxLevel, and at maxLevel it is default, which is null for these row types.
        /// </summary>
        private P GetNextLevelDefinition<T, P>(int maxLevel, DefModel<T, P> definitionsModel)
            where T : DefData<P>
            where P : Definition, IDefItem, new()
        {
            P nextLevel = default(P);
            if (IsAdvanceNeeded)
            {
                nextLevel = definitionsModel.GetDefinition(_session.Level);
            }
            else if (_session.Level < maxLevel)
            {
                nextLevel = definitionsModel.GetDefinition(_session.Level + 1);
            }

            return nextLevel;
        }

        public double GetStatValue(StatName name)
        {
            return Stats.GetValue(name);
        }
        public double GetNextLevelStatValue(StatName name)
        {
            return NextStats.GetValue(name);
        }

        /// <summary>
        /// Power = floor(dps * rangerHp / rangerDps + hp * (1 + armorReduction / 100)). For
        /// example, dps 238 with ranger hp 1000 and dps 100 gives 2380, and hp 5000 with 20
        /// reduction gives 6000, for a total of 8380.
        /// </summary>
        private double ClaculatePower(double dps, double hp, float armorReduction, LevelDefData rangerLevelDefData)
        {
            double power = dps * (rangerLevelDefData.hp / rangerLevelDefData.dps) + hp * (1d + armorReduction / 100d);
            return Math.Floor(power);
        }

        private double ClaculateDps(LevelDefData levelData, float coef)
        {
            return Math.Ceiling(levelData.dps * _definition.dps_coef * coef);
        }

        private double CalculateHealth(LevelDefData levelData, float coef)
        {
            return Math.Ceiling(levelData.hp * _definition.hp_coef * coef);
        }

        private double CalculateArmor(LevelDefData levelData, float coef)
        {
            return Math.Ceiling(levelData.armor * _definition.armor_coef * coef);
        }

        /// <summary>
        /// The exponent is stars - 1, so each star above the first multiplies by star_coef once
        /// more.
        /// </summary>
        private float CalculateCoef(float stats_coef, float star_coef)
        {
            return stats_coef * (float) Math.Pow(star_coef, GetStars() - 1);
        }
    }
}
