/*
 * Keeps the player's weapon inventory: WeaponData objects built from weapon definitions and saved
 * weapon session data, mirrored into a typed list and a read-only list. The constructor registers
 * the session model and envelope under "weapon_storage". LoadSessionData then rebuilds the
 * inventory from saved sessions and builds one default weapon per definition, and Start calculates
 * stats for the loaded weapons. New weapons go through AddWeapon, which logs the addition, stores
 * the session and fires events, while removal, equipping and level-ups update the session data and
 * announce the change through EventAggregator.
 */
using DalleMex.Common;
using System.Collections.Generic;
using Shared.Utils;
using System;
using DalleMex.CatsApplication;
using DalleMex.FightCore;

namespace DalleMex.Game {
    public class WeaponModel : GameModel, IWeaponModel {

        /// <summary>
        /// The weapon storage capacity was set.
        /// </summary>
        public struct OnStorageCapacityChangedEvent : IEvent {
        }

        public struct OnWeaponAddedEvent : IEvent {
            public WeaponData WeaponData;
        }

        public struct OnWeaponRemovedEvent : IEvent {
            public WeaponData WeaponData;
        }

        public struct OnNewWeaponEvent : IEvent {
            public WeaponData WeaponData;
        }

        public struct OnWeaponLevelUpedEvent : IEvent {
            public WeaponData WeaponData;
        }

        public struct OnWeaponEquipEvent : IEvent {
            public WeaponData WeaponData;
        }

        public struct OnWeaponUnEquipEvent : IEvent {
            public WeaponData WeaponData;
        }

        /// <summary>
        /// Holds the same objects in the same order as PlayerWeaponsReadOnly; both change only
        /// through AddWeaponData, RemoveWeaponData and RefreshWeapons, which keep them in step.
        /// </summary>
        public List<WeaponData> PlayerWeapons { get; }

        public List<IWeaponDataReadOnly> PlayerWeaponsReadOnly { get; }

        private readonly WeaponsDefModel _weaponsDefModel;

        private readonly WeaponsSessionModel _weaponsSessionModel;

        /// <summary>
        /// Keyed by the definition's string id. These weapons have instance id 0, are calculated at
        /// level 1 and are not part of PlayerWeapons.
        /// </summary>
        private readonly Dictionary<string, WeaponData> _defaultWeapons;

        private readonly InstanceIdModel _instanceIdModel;

        public WeaponModel(GameContext gameContext) : base(gameContext) {
            _defaultWeapons = new Dictionary<string, WeaponData>();
            _instanceIdModel = gameContext.InstanceIdModel;

            _weaponsDefModel = gameContext.DefinitionsModel.WeaponsDefModel;

            _progressModelEnvelope = new WeaponsEnvelope();
            gameContext.RegisterEnvelope("weapon_storage", typeof(WeaponsEnvelope));

            PlayerWeapons = new List<WeaponData>();
            PlayerWeaponsReadOnly = new List<IWeaponDataReadOnly>();

            _weaponsSessionModel = new WeaponsSessionModel();
            gameContext.RegisterSessionModel("weapon_storage", _weaponsSessionModel);
        }

        /// <summary>
        /// The refresh runs before the defaults are built. Defaults are built only for keys not
        /// already present, so a repeated load adds no duplicates.
        /// </summary>
        public override void LoadSessionData() {
            RefreshWeapons();
            CreateDefaultWeapons();
        }

        /// <summary>
        /// Weapons loaded by RefreshWeapons are created without Calculate, so their stats are first
        /// filled here.
        /// </summary>
        public override void Start() {
            foreach (WeaponData weaponData in PlayerWeapons) {
                weaponData.Calculate(_gameContext.DefinitionsModel);
            }
        }

        public void Reset() {
            _weaponsSessionModel.Reset();
        }

        /// <summary>
        /// Loaded sessions pass isNew false, so nothing is logged or written back and no
        /// OnWeaponAddedEvent fires, but CreateWeaponData still fires OnNewWeaponEvent for each
        /// one. A session whose definition is missing is skipped with a warning and stays in the
        /// saved data.
        /// </summary>
        private void RefreshWeapons() {
            PlayerWeapons.Clear();
            PlayerWeaponsReadOnly.Clear();
            WeaponsSessionData weaponsSessionData = _weaponsSessionModel.GetData();
            foreach (WeaponSessionData weaponSessionData in weaponsSessionData.Weapons) {
                AddWeapon(weaponSessionData, false);
            }
        }

        private void AddWeaponData(WeaponData weaponData, bool triggerEvents) {
            PlayerWeapons.Add(weaponData);
            PlayerWeaponsReadOnly.Add(weaponData);
            if (triggerEvents) {
                EventAggregator.Trigger(new OnWeaponAddedEvent { WeaponData = weaponData });
            }
        }

        private void RemoveWeaponData(WeaponData weaponData) {
            PlayerWeapons.Remove(weaponData);
            PlayerWeaponsReadOnly.Remove(weaponData);
            EventAggregator.Trigger(new OnWeaponRemovedEvent { WeaponData = weaponData });
        }

        /// <summary>
        /// Does nothing for an unknown instance id. The session entry is logged and removed first;
        /// then the first matching WeaponData is dropped from both lists and OnWeaponRemovedEvent
        /// fires.
        /// </summary>
        public void RemoveWeapon(int idInstance) {
            WeaponSessionData weaponSessionData = _weaponsSessionModel.FindWeapon(idInstance);
            if (weaponSessionData != null) {
                SaveLogEvent(new WeaponRemovedEventLog {
                    InstId = weaponSessionData.InstId,
                    DefId = weaponSessionData.DefId
                });
                _weaponsSessionModel.RemoveWeapon(weaponSessionData);
                foreach (WeaponData weaponData in PlayerWeapons) {
                    if (weaponData.InstId == idInstance) {
                        RemoveWeaponData(weaponData);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The session is updated before Calculate so that the stats are read for the new level.
        /// </summary>
        public void LevelUpWeapon(int weaponInstId, int nextLevel, long xp) {
            _weaponsSessionModel.LevelUpWeapon(weaponInstId, nextLevel, xp);
            WeaponData weaponData = GetWeaponById(weaponInstId);
            weaponData.Calculate(_gameContext.DefinitionsModel);
            EventAggregator.Trigger(new OnWeaponLevelUpedEvent {
                WeaponData = weaponData
            });
        }

        /// <summary>
        /// Never returns null. An unknown id logs a warning and yields a new empty WeaponData with
        /// instance id 0 and no session or definition, which IsEmpty reports as empty.
        /// </summary>
        public WeaponData GetWeaponById(int weaponId) {
            foreach (WeaponData weaponData in PlayerWeapons) {
                if (weaponData.InstId == weaponId) {
                    return weaponData;
                }
            }
            Log.Warning($"Weapon with id {weaponId} is not in player's weapon list!");
            return new WeaponData();
        }

        /// <summary>
        /// Returns a new list, so callers can add or remove entries without touching the
        /// definition's passive skill list.
        /// </summary>
        public List<SkillDefData> GetWeaponSkills(IWeaponDataReadOnly weapon) {
            List<SkillDefData> skillDefDatas = new List<SkillDefData>();
            foreach (SkillDefData skillDefData in weapon.PassiveSkills) {
                skillDefDatas.Add(skillDefData);
            }
            return skillDefDatas;
        }

        public SkillDefData GetWeaponSpecialSkill(IWeaponDataReadOnly weapon) {
            return weapon.SpecialSkill;
        }

        public SkillDefData GetWeaponBasicSkill(IWeaponDataReadOnly weapon) {
            return weapon.BasicAttack;
        }

        /// <summary>
        /// Dps is recomputed for the requested level, while the other base stats keep the weapon's
        /// calculated values. Base stats of 0 or less are left out, and advanced stats are appended
        /// unfiltered. Example: a level 3 weapon queried at level 5 lists the level 5 Dps beside
        /// its current range.
        /// </summary>
        public List<StatData> GetWeaponStats(IWeaponDataReadOnly weapon, int level) {
            List<StatData> stats = new List<StatData>();
            double dps = weapon.CalculateDps(_gameContext.DefinitionsModel, level);
            Dictionary<StatName, DalleMex.FightCore.Stat> weaponBaseStats = weapon.BasicStats.GetAllStats();
            foreach (KeyValuePair<StatName, DalleMex.FightCore.Stat> stat in weaponBaseStats) {
                double statValue = stat.Value.Value;
                if (stat.Key == StatName.Dps) {
                    statValue = dps;
                }
                if (statValue > 0) {
                    stats.Add(new StatData {
                        IsPercentage = false,
                        Value = statValue,
                        Definition = _gameContext.DefinitionsModel.StatsDefModel.GetDefinition(stat.Key.ToString())
                    });
                }
            }
            foreach (KeyValuePair<StatName, List<StatData>> advancedStats in weapon.AdvancedStats) {
                foreach (StatData statData in advancedStats.Value) {
                    stats.Add(statData);
                }
            }
            return stats;
        }

        public IWeaponDataReadOnly GetWeapon(int weaponId) {
            return GetWeaponById(weaponId);
        }

        /// <summary>
        /// Leaves out weapons equipped by any hero, so only free weapons of the type are returned.
        /// </summary>
        public List<IWeaponDataReadOnly> GetWeapons(WeaponType type) {
            List<IWeaponDataReadOnly> weaponsReadOnly = new List<IWeaponDataReadOnly>();
            foreach (WeaponData weapon in PlayerWeapons) {
                if (weapon.GetWeaponType() == type && !weapon.IsEquipped()) {
                    weaponsReadOnly.Add(weapon);
                }
            }
            return weaponsReadOnly;
        }

        /// <summary>
        /// Fires OnNewWeaponEvent on every call, including for weapons loaded from the session and
        /// for default weapons; CreateEnemyWeaponData below builds the same object without the
        /// event.
        /// </summary>
        private WeaponData CreateWeaponData(WeaponDefData def, WeaponSessionData session, bool withCalculate) {
            WeaponData weaponData = new WeaponData();
            weaponData.SetSession(session);
            weaponData.SetDefinition(def);
            if (withCalculate) {
                weaponData.Calculate(_gameContext.DefinitionsModel);
            }

            EventAggregator.Trigger(new OnNewWeaponEvent {
                WeaponData = weaponData
            });

            return weaponData;
        }
        
        public IWeaponDataReadOnly CreateEnemyWeaponData(WeaponDefData def, WeaponSessionData session, bool withCalculate)
        {
            WeaponData weaponData = new WeaponData();
            weaponData.SetSession(session);
            weaponData.SetDefinition(def);
            if (withCalculate)
            {
                weaponData.Calculate(_gameContext.DefinitionsModel);
            }

            return weaponData;
        }

        /// <summary>
        /// Without a new instance id the session gets InstId 0, so the resulting weapon counts as
        /// empty.
        /// </summary>
        public WeaponSessionData CreateWeaponSessionData(int weaponId, int level, bool generateNewInstanceId = true)
        {
            return new WeaponSessionData
            {
                InstId = generateNewInstanceId ? _instanceIdModel.GenerateNextId() : 0,
                DefId = weaponId,
                Level = level
            };
        }

        public void AddNewWeapon(int weaponId, int level) {
            WeaponSessionData weaponSessionData = CreateWeaponSessionData(weaponId, level);
            AddWeapon(weaponSessionData, true);
        }

        /// <summary>
        /// A missing definition stops the method here with a warning, before any logging or session
        /// write.
        /// </summary>
        public void AddWeapon(WeaponSessionData weaponSessionData, bool isNew) {
            WeaponDefData weaponDef = _weaponsDefModel.GetDefinition(weaponSessionData.DefId);
            if (weaponDef == null) {
                Log.Warning($"Missing weapon definition: {weaponSessionData.DefId}");
                return;
            }

            if (isNew) {
                SaveLogEvent(new WeaponAddedEventLog {
                    InstId = weaponSessionData.InstId,
                    DefId = weaponSessionData.DefId
                });

                _weaponsSessionModel.AddWeapon(weaponSessionData);
            }
            
            // New weapons are calculated at once and announced with OnWeaponAddedEvent; loaded
            // weapons wait for Start.
            AddWeaponData(CreateWeaponData(weaponDef, weaponSessionData, isNew), isNew);
        }

        /// <summary>
        /// Skips empty weapons, such as the placeholder that GetWeaponById returns for unknown ids.
        /// </summary>
        public void UnEquipWeapon(WeaponData weaponData) {
            if (weaponData.IsEmpty()) {
                return;
            }
            weaponData.SetEquipped(0);
            EventAggregator.Trigger(new OnWeaponUnEquipEvent {
                WeaponData = weaponData
            });
        }

        /// <summary>
        /// Sets the owner directly, replacing any earlier owner.
        /// </summary>
        public void EquipWeapon(int weaponId, int heroId) {
            WeaponData weaponData = GetWeaponById(weaponId);
            weaponData.SetEquipped(heroId);
            EventAggregator.Trigger(new OnWeaponEquipEvent {
                WeaponData = weaponData
            });
        }

        /// <summary>
        /// Comparison for List.Sort that puts higher levels first; equal levels compare as 0.
        /// </summary>
        public int SortByLevel(IWeaponDataReadOnly x, IWeaponDataReadOnly y) {
            if (x.GetLevel() == y.GetLevel()) {
                return 0;
            }
            if (x.GetLevel() > y.GetLevel()) {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Sorts higher QualityInt first and breaks ties with SortByLevel. Example: quality 3 at
        /// level 2 sorts before quality 2 at level 10.
        /// </summary>
        public int SortByRarityLevel(IWeaponDataReadOnly x, IWeaponDataReadOnly y)
        {
            if (x.QualityInt == y.QualityInt) {
                return SortByLevel(x, y);
            }
            if (x.QualityInt > y.QualityInt)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Among unequipped weapons of the type, picks the highest quality and then the highest
        /// level; returns null when none are free.
        /// </summary>
        public IWeaponDataReadOnly GetBestWeapon(WeaponType type) {
            List<IWeaponDataReadOnly> weapons = GetWeapons(type);
            if (weapons.Count > 0) {
                weapons.Sort(SortByRarityLevel);
                return weapons[0] as WeaponData;
            }
            return null;
        }

        public int GetCount() {
            return PlayerWeapons.Count;
        }

        /// <summary>
        /// Builds a weapon with instance id 0, calculated at the given level, that is never stored
        /// in the session or the inventory lists.
        /// </summary>
        public IWeaponDataReadOnly CreateNewWeaponData(int definitionId, int level = 1)
        {
            WeaponDefData weaponDef = _weaponsDefModel.GetDefinition(definitionId);
            WeaponSessionData weaponSessionData = CreateWeaponSessionData(definitionId, level, false);
            return CreateWeaponData(weaponDef, weaponSessionData, true);
        }

        /// <summary>
        /// Builds one default per distinct id_weapon; a definition whose key is already present is
        /// skipped.
        /// </summary>
        private void CreateDefaultWeapons() {
            foreach (WeaponDefData weaponDef in _weaponsDefModel.GetDefinitions()) {
                string defId = weaponDef.id_weapon;
                int weaponId = weaponDef.def_id;

                if (!_defaultWeapons.ContainsKey(defId)) {
                    WeaponData weapon = (WeaponData)CreateNewWeaponData(weaponId);
                    _defaultWeapons.Add(defId, weapon);
                }
            }
        }

        /// <summary>
        /// Throws, rather than returning null, when no default exists for the id.
        /// </summary>
        public IWeaponDataReadOnly GetDefaultWeapon(string definitionId) {
            if (_defaultWeapons.ContainsKey(definitionId)) {
                return _defaultWeapons[definitionId];
            }
            throw new Exception("WeaponModel.GetDefaultWeapon missing data for: " + definitionId);
        }

        /// <summary>
        /// The shard model picks a weapon definition by its string id, which is mapped to the
        /// numeric def_id and added at level 1 as a new weapon.
        /// </summary>
        public void AddNewWeaponFromShard(ShardDefData shardDefinition) {
            string weaponDefId = _gameContext.ShardModel.GenerateWeaponFromShard(shardDefinition);
            int weaponId = _gameContext.DefinitionsModel.WeaponsDefModel.GetDefinition(weaponDefId).def_id;
            AddNewWeapon(weaponId, 1);
        }

        public int GetStorageCapacity()
        {
            return _weaponsSessionModel.GetWeaponsStorageCapacity();
        }

        public int GetWeaponsMaxStorageCapacity()
        {
            return _gameContext.DefinitionsModel.ConstantDefModel.Constants.max_weapons_capacity;
        }

        /// <summary>
        /// True while the stored capacity is below the max_weapons_capacity constant.
        /// </summary>
        public bool CanUpgradeStorage()
        {
            if (GetStorageCapacity() < GetWeaponsMaxStorageCapacity())
            {
                return true;
            }

            return false;
        }

        public void SetWeaponsStorageCapacity(int value)
        {
            _weaponsSessionModel.SetWeaponsStorageCapacity(value);
            // Fired by event type without an instance, since the event carries no data.
            EventAggregator.Trigger(typeof(OnStorageCapacityChangedEvent));
        }

        public List<Price> GetPriceOfStorageUpgrade()
        {
            // The upgrade price is built from fixed values here rather than read from definitions.
            List<Price> prices = new List<Price>
            { new Price { Type = PriceType.Currencies, Id = 2, Amount = 50 } };

            return prices;
        }

        /// <summary>
        /// Adding 0 is always allowed; otherwise the count after adding must not exceed the
        /// capacity. Example: 48 weapons with capacity 50 allows 2 more but not 3.
        /// </summary>
        public bool IsEnoughStorageCapacity(int amount)
        {
            bool isEnough = amount == 0 || !(GetCount() + amount > GetStorageCapacity());
            return isEnough;
        }

        public int GetStorageUpgradeAmount()
        {
            return _gameContext.DefinitionsModel.ConstantDefModel.Constants.weapons_upgrade_amount;
        }

        public int MaxWeaponLevel()
        {
            return _gameContext.DefinitionsModel.ConstantDefModel.Constants.max_weapon_level;
        }
    }
}
