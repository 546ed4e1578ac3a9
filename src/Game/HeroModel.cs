/*
 * Keeps the player's heroes in memory as HeroData objects built from persisted HeroSessionData
 * records and hero definitions. Progression and equipment changes are applied to the hero and its
 * session data, then stats are recalculated and an event is raised. RefreshHeroes rebuilds the
 * lists from session data without calculating stats, and Start then resolves equipped weapons and
 * computes stats. Level up, advance and evolve queries read HeroAdvancingDefModel by level and
 * star count, and prices come from upgrade and advancing definitions.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.FightCore;
using UnityEngine;

namespace DalleMex.Game
{
    
    public partial class HeroModel : GameModel, IHeroModel
    {
        /// <summary>
        /// Mutable list of live heroes; every add, remove and clear is mirrored in
        /// PlayerHeroesReadOnly, so both hold the same objects in the same order.
        /// </summary>
        public readonly List<HeroData> PlayerHeroes;
        
        public List<IHeroDataReadOnly> PlayerHeroesReadOnly { get; }

        private readonly DefinitionsModel _definitionsModel;
        private readonly HeroesSessionModel _heroesSessionModel;
        private readonly ItemModel _itemModel;
        private readonly WeaponModel _weaponModel;
        private readonly InstanceIdModel _instanceIdModel;

        /// <summary>
        /// Registers the envelope type and the session model under the same HeroesEnvelope.Id key;
        /// the hero lists stay empty until LoadSessionData calls RefreshHeroes.
        /// </summary>
        public HeroModel(GameContext gameContext) : base(gameContext)
        {
            _instanceIdModel = gameContext.InstanceIdModel;
            _definitionsModel = gameContext.DefinitionsModel;
            _itemModel = gameContext.ItemModel;
            _weaponModel = gameContext.WeaponModel;
            PlayerHeroes = new List<HeroData>();
            PlayerHeroesReadOnly = new List<IHeroDataReadOnly>();
            _progressModelEnvelope = new HeroesEnvelope();
            gameContext.RegisterEnvelope(HeroesEnvelope.Id, typeof(HeroesEnvelope));
            _heroesSessionModel = new HeroesSessionModel();
            gameContext.RegisterSessionModel(HeroesEnvelope.Id, _heroesSessionModel);
        }
        
        
        public override void LoadSessionData()
        {
            RefreshHeroes();
        }

        /// <summary>
        /// Works on whatever RefreshHeroes put into PlayerHeroes: a nonzero weapon id is resolved
        /// to a WeaponData and equipped with the second argument false, then stats are calculated,
        /// because loading with isNew false skipped calculation.
        /// </summary>
        public override void Start()
        {
            foreach (HeroData playerHero in PlayerHeroes)
            {
                int weaponId = playerHero.GetWeaponId();
                if (weaponId != 0)
                {
                    WeaponData weapon = _gameContext.WeaponModel.GetWeaponById(weaponId);
                    playerHero.EquipWeapon(weapon, false);
                }

                CalculateHeroStats(playerHero);
            }
        }

        /// <summary>
        /// Each icon is added once, and null or empty icons are skipped; three heroes sharing one
        /// icon give a single entry.
        /// </summary>
        public override List<string> GetAssetsToPreload()
        {
            List<string> assetsToPreload = new List<string>();
            foreach (HeroData playerHero in PlayerHeroes)
            {
                string icon = playerHero.GetIcon();
                if (!string.IsNullOrEmpty(icon) && !assetsToPreload.Contains(icon))
                {
                    assetsToPreload.Add(icon);
                }
            }

            return assetsToPreload;
        }

        /// <summary>
        /// Both lists are cleared first so repeated loads do not duplicate heroes. With isNew false
        /// there is no stats calculation, no OnHeroAddedEvent and no write back to the session
        /// model, though CreateHeroData still raises OnNewHeroEvent.
        /// </summary>
        private void RefreshHeroes()
        {
            PlayerHeroes.Clear();
            PlayerHeroesReadOnly.Clear();
            HeroesSessionData heroesModel = _heroesSessionModel.GetData();
            foreach (HeroSessionData heroSessionData in heroesModel.Heroes)
            {
                AddHeroFromSessionData(heroSessionData, false);
            }
        }

        /// <summary>
        /// Appends to both lists together; the added event fires only for new heroes.
        /// </summary>
        private void AddHeroData(HeroData heroData, bool triggerEvents)
        {
            PlayerHeroes.Add(heroData);
            PlayerHeroesReadOnly.Add(heroData);
            if (triggerEvents)
            {
                EventAggregator.Trigger(new OnHeroAddedEvent() { HeroData = heroData });
            }
        }

        public struct OnHeroAddedEvent : IEvent
        {
            public HeroData HeroData;
        }
        
        /// <summary>
        /// Writes a removal log entry with the instance and definition ids, deletes the record from
        /// the session model, then drops the same object from both lists and raises
        /// OnHeroRemovedEvent.
        /// </summary>
        public void RemoveHero(int idInstance)
        {
            HeroData heroData = GetHeroById(idInstance);
            SaveLogEvent(new HeroRemovedEventLog()
            {
                InstId = idInstance,
                DefId = heroData.def_id,
            });
            _heroesSessionModel.RemoveHero(idInstance);
            PlayerHeroes.Remove(heroData);
            PlayerHeroesReadOnly.Remove(heroData);
            EventAggregator.Trigger(new OnHeroRemovedEvent() { HeroData = heroData});
        }

        public struct OnHeroRemovedEvent : IEvent
        {
            public HeroData HeroData;
        }

        /// <summary>
        /// Reads the item id from the hero's slot of the given type and returns the matching
        /// ItemData from ItemModel.
        /// </summary>
        public ItemData GetEquippedItemId(IHeroDataReadOnly heroData, ItemType type)
        {
            int itemId = heroData.GetEquippedItemId(type);
            return _itemModel.GetItemsById(itemId);
        }

        public IWeaponDataReadOnly GetWeapon(IHeroDataReadOnly heroData)
        {
            IWeaponDataReadOnly weaponData = heroData.WeaponData;
            if (weaponData == null)
            {
                // weapon is not equipped, get default
                weaponData = _weaponModel.GetDefaultWeapon(heroData.GetDefaultWeaponId());
            }

            return weaponData;
        }


        /// <summary>
        /// Returns the instance id that follows hero in list and wraps to the first entry; a null
        /// list means all player heroes in order. With ids 5, 7, 9, hero 7 gives 9, while hero 9
        /// and any hero not in the list give 5. An empty list gives 0.
        /// </summary>
        public int GetNextHeroId(IHeroDataReadOnly hero, List<IHeroDataReadOnly> list)
        {
            bool foundActive = false;
            int firstHeroId = 0;
            if (list == null)
            {
                list = new List<IHeroDataReadOnly>();
                foreach (HeroData heroData in PlayerHeroes)
                {
                    list.Add(heroData);
                }
            }
            foreach (IHeroDataReadOnly item in list)
            {
                // Remembers the first nonzero id as the wrap-around result.
                if (firstHeroId == 0)
                {
                    firstHeroId = item.InstId;
                }

                // This test comes before the match test, so the item after the match is returned
                // rather than the match itself.
                if (foundActive)
                {
                    return item.InstId;
                }

                if (hero.InstId == item.InstId)
                {
                    foundActive = true;
                }
            }

            return firstHeroId;
        }

        /// <summary>
        /// Mirror of GetNextHeroId that walks the list backwards: with ids 5, 7, 9, hero 7 gives 5,
        /// and hero 5 wraps to 9, the last entry.
        /// </summary>
        public int GetPrevHeroId(IHeroDataReadOnly hero, List<IHeroDataReadOnly> list)
        {
            bool foundActive = false;
            int firstHeroId = 0;

            if (list == null)
            {
                list = new List<IHeroDataReadOnly>();
                foreach (HeroData heroData in PlayerHeroes)
                {
                    list.Add(heroData);
                }
            }
            
            for (int i = list.Count - 1; i >= 0; i--)
            {
                IHeroDataReadOnly item = list[i];
                if (firstHeroId == 0)
                {
                    firstHeroId = item.InstId;
                }

                if (foundActive)
                {
                    return item.InstId;
                }

                if (hero.InstId == item.InstId)
                {
                    foundActive = true;
                }
            }

            return firstHeroId;
        }

        public int GetCount()
        {
            return PlayerHeroes.Count;
        }

        /// <summary>
        /// Returns the level cap for the hero's current star count from the advancing definitions.
        /// </summary>
        public int GetMaxLevelBeforeEvolve(int heroInstId)
        {
            HeroData heroData = GetHeroById(heroInstId);
            return _definitionsModel.HeroAdvancingDefModel
                .GetMaxLevel(heroData.GetStars());
        }
        
        /// <summary>
        /// True while the hero is below the global max level and either needs no advancement or is
        /// still below max_level of the advancing definition for its level and stars. Once the
        /// level reaches that max_level, advancement has to come first.
        /// </summary>
        public bool CanlevelUp(int heroInstId)
        {
            // check max level
            HeroData heroData = GetHeroById(heroInstId);
            if (heroData.GetLevel() >= MaxHeroLevel())
            {
                return false;
            }
            // check advance
            if (!heroData.IsAdvanceNeeded)
            {
                // can level up, no advance needed
                return true;
            }
            HeroAdvancingData definition = _definitionsModel.HeroAdvancingDefModel.GetDefinition((heroData.GetLevel()), true, heroData.GetStars(), true);
           return heroData.GetLevel() < definition.max_level;
        }

        /// <summary>
        /// Evolution is offered only when neither a level up nor an advance is possible and a
        /// definition exists for one level higher at one more star; a null definition means no
        /// further evolution.
        /// </summary>
        public bool CanEvolve(int heroInstId)
        {
            if (CanlevelUp(heroInstId))
            {
                return false;
            }

            if (CanAdvance(heroInstId))
            {
                return false;
            }

            // is next evolve possible?
            HeroData heroData = GetHeroById(heroInstId);
            HeroAdvancingData definition = _definitionsModel.HeroAdvancingDefModel.GetDefinition(heroData.GetLevel() + 1, true, heroData.GetStars() + 1, false);
            return definition != null;
        }

        /// <summary>
        /// Requires the advance flag and the level sitting exactly at its cap, then checks that a
        /// definition exists for the next level at the same star count.
        /// </summary>
        public bool CanAdvance(int heroInstId)
        {

            HeroData heroData = GetHeroById(heroInstId);

            if (!heroData.IsAdvanceNeeded)
            {
                return false;
            }

            if (MaxLevelReached(heroInstId))
            {
                HeroAdvancingData definition = _definitionsModel.HeroAdvancingDefModel.GetDefinition(heroData.GetLevel() + 1, false, heroData.GetStars(), false);
                return definition != null;
            }

            return false;
        }

        /// <summary>
        /// True only when a definition is found and its max_level equals the current level exactly;
        /// a level above max_level gives false.
        /// </summary>
        public bool MaxLevelReached(int heroInstId)
        {
            HeroData heroData = GetHeroById(heroInstId);

            HeroAdvancingData definition = _definitionsModel.HeroAdvancingDefModel.GetDefinition((heroData.GetLevel()), heroData.IsAdvanceNeeded, heroData.GetStars(), true);
            if (definition != null && definition.max_level == heroData.GetLevel())
            {
                return true;
            }

            return false;
        }


        private void Calculate(int heroInstId)
        {
            HeroData heroData = GetHeroById(heroInstId);
            heroData.Calculate(_definitionsModel, this, _itemModel, _weaponModel);
        }

        /// <summary>
        /// The session level is raised first. If the hero was not already waiting to advance, a
        /// level equal to the definition's max_level (for example 20 of 20) sets IsAdvanceNeeded.
        /// Stats are recalculated before both events fire, so listeners see the new values.
        /// </summary>
        public void LevelUpHero(int heroInstId)
        {
            HeroData heroData = GetHeroById(heroInstId);
            _heroesSessionModel.LevelUpHero(heroInstId);

            if (!heroData.IsAdvanceNeeded)
            {
                HeroAdvancingData definition = _definitionsModel.HeroAdvancingDefModel.GetDefinition((heroData.GetLevel()), true, heroData.GetStars(), true);
                if (heroData.GetLevel() == definition.max_level)
                {
                    _heroesSessionModel.SetAdvanceNeeded(heroInstId, true);
                }
            }

            heroData.Calculate(_definitionsModel, this, _itemModel, _weaponModel);
            EventAggregator.Trigger(new OnRecalculatedEvent() { HeroData = heroData });
            EventAggregator.Trigger(new HeroLevelUpedEvent() { HeroData = heroData });
        }

        /// <summary>
        /// Clearing the advance flag is the whole advancement step; the level is not changed, and
        /// stats are recalculated before the events fire.
        /// </summary>
        public void AdvanceHero(int heroInstId)
        {
            HeroData heroData = GetHeroById(heroInstId);
            _heroesSessionModel.SetAdvanceNeeded(heroInstId, false);
            Calculate(heroInstId);
            EventAggregator.Trigger(new OnRecalculatedEvent() { HeroData = heroData });
            EventAggregator.Trigger(new OnHeroAdvancedEvent() { HeroData = heroData });
        }


        /// <summary>
        /// Matches by instance id; HasHero(string) below matches by definition id instead.
        /// </summary>
        public bool HasHero(int heroId)
        {
            foreach (HeroData playerHero in PlayerHeroes)
            {
                if (playerHero.InstId == heroId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Linear search by instance id. On a miss it returns null and logs an error unless
        /// withErrorCheck is false; most callers in this class use the result without a null check.
        /// </summary>
        public HeroData GetHeroById(int heroId, bool withErrorCheck = true)
        {
            foreach (HeroData playerHero in PlayerHeroes)
            {
                if (playerHero.InstId == heroId)
                {
                    return playerHero;
                }
            }

            if (withErrorCheck)
            {
                Log.Error($"Hero with id {heroId} is not in player's hero list!");
            }

            return null;
        }

        public IHeroDataReadOnly GetHero(int heroId, bool withErrorCheck = true)
        {
            return GetHeroById(heroId, withErrorCheck);
        }

        /// <summary>
        /// Builds a standalone hero and equips the weapon through EquipWeapon, which recalculates
        /// stats and raises equip events, then calculates stats again. The hero is not added to the
        /// player's lists.
        /// </summary>
        public IHeroDataReadOnly CreateHeroDataWithWeapon(HeroDefData def, HeroSessionData session,
            IWeaponDataReadOnly weaponData)
        {
            HeroData data = new HeroData();
            data.SetSessionData(session);
            data.SetDefinition(def);
            EquipWeapon(data, weaponData as WeaponData);
            CalculateHeroStats(data);
            return data;
        }


        /// <summary>
        /// Builds an unowned hero: its session record gets instance id 0, and it is added neither
        /// to the lists nor to the session model.
        /// </summary>
        public IHeroDataReadOnly CreateNewHeroData(int definitionId, int level = 1)
        {
            HeroDefData definition = _definitionsModel.HeroDefModel.GetDefinition(definitionId, false);
            HeroSessionData sessionData = CreateHeroSessionData(definitionId, level, false);
            
            return CreateHeroData(definition, sessionData, true);
        }

        /// <summary>
        /// Stats are calculated only when a session exists and withCalculate is set; OnNewHeroEvent
        /// fires in every case, including heroes loaded from session data.
        /// </summary>
        public HeroData CreateHeroData(HeroDefData def, HeroSessionData session, bool withCalculate)
        {
            HeroData data = new HeroData();
            data.SetSessionData(session);
            data.SetDefinition(def);
            if (session != null && withCalculate)
            {
                CalculateHeroStats(data);
            }

            EventAggregator.Trigger(new OnNewHeroEvent() { HeroData = data });
            return data;
        }

        public struct OnNewHeroEvent : IEvent
        {
            public HeroData HeroData;
        }


        /// <summary>
        /// Creates a session record with a fresh instance id and marks the definition id as owned,
        /// appending it only if it is not already in the owned list.
        /// </summary>
        public HeroData AddNewHero(int heroId, int level)
        {
            HeroSessionData sessionData = CreateHeroSessionData(heroId, level, true);

            if (!_heroesSessionModel.WasHeroOwned(heroId))
            {
                _heroesSessionModel.SetHeroOwned(heroId);
            }

            return AddHeroFromSessionData(sessionData, true);
        }

        /// <summary>
        /// Instance id 0 is used for heroes that are never stored; every record starts at
        /// EvolveLevel 0 with the current player id.
        /// </summary>
        private HeroSessionData CreateHeroSessionData(int heroId, int level, bool generateNewInstanceId = true)
        {
            return new HeroSessionData()
            {
                InstId = generateNewInstanceId ? _instanceIdModel.GenerateNextId() : 0,
                PlayerId = _gameContext.PlayerModel.GetPlayerId(),
                DefId = heroId,
                Level = level,
                EvolveLevel = 0
            };
        }

        /// <summary>
        /// With isNew true the hero is calculated and announced, and if its InstId is not already
        /// in the session model it is logged and saved there. With isNew false only the in-memory
        /// lists change. A missing definition logs an error and returns a blank HeroData that is in
        /// neither list.
        /// </summary>
        public HeroData AddHeroFromSessionData(HeroSessionData heroSessionData, bool isNew)
        {
            HeroDefData definition = _definitionsModel.HeroDefModel.GetDefinition(heroSessionData.DefId, false);
            if (definition == null)
            {
                Log.Error($"Missing hero definition: {heroSessionData.DefId}");
            }
            else
            {
                HeroData heroData = CreateHeroData(definition, heroSessionData, isNew);
                AddHeroData(heroData, isNew);
                if (isNew && !_heroesSessionModel.HasHero(heroSessionData))
                {
                    SaveLogEvent(new HeroAddedEventLog()
                    {
                        InstId = heroSessionData.InstId,
                        DefId = heroSessionData.DefId,
                    });
                    _heroesSessionModel.AddHero(heroSessionData);
                }

                return heroData;
            }

            return new HeroData();
        }

        public List<Reward> GetDissasembleRewards(int heroId)
        {
            HeroData heroData = GetHeroById(heroId);
            return heroData.GetDissasembleRewards(_definitionsModel, _gameContext.RewardsModel);
        }

        /// <summary>
        /// Returns the cost of going from heroCurrentLevel to the next level, so level 4 reads the
        /// upgrade cost definition for level 5. At or above MaxHeroLevel, or without a definition,
        /// the list is empty. A currency is added only when its cost is positive, after PriceModel
        /// maps it to a price definition id.
        /// </summary>
        public List<Price> GetLevelUpPrice(int heroCurrentLevel)
        {
            List<Price> prices = new List<Price>();
            HeroUpgradeCostData upgradeCostDef = null;
            if (heroCurrentLevel < MaxHeroLevel())
            {
                upgradeCostDef = _gameContext.DefinitionsModel.HeroUpgradeCostDefModel.GetDefinition(heroCurrentLevel + 1, false);
            }

            if (upgradeCostDef != null)
            {
                Price price = new Price();
                if (upgradeCostDef.currency_1_cost > 0)
                {
                    int priceDefId = _gameContext.PriceModel.GetPriceDefId(PriceType.Currencies, upgradeCostDef.currency_1);
                    price.Type = PriceType.Currencies;
                    price.Id = priceDefId;
                    price.Amount = upgradeCostDef.currency_1_cost;
                    prices.Add(price);
                }
                if (upgradeCostDef.currency_2_cost > 0)
                {
                    int priceDefId = _gameContext.PriceModel.GetPriceDefId(PriceType.Currencies, upgradeCostDef.currency_2);
                    price.Type = PriceType.Currencies;
                    price.Id = priceDefId;
                    price.Amount = upgradeCostDef.currency_2_cost;
                    prices.Add(price);
                }
            }

            return prices;
        }
        
        /// <summary>
        /// The advance cost comes from the advancing definition for the current level and stars; a
        /// missing definition gives an empty list, and zero-cost currencies are left out.
        /// </summary>
        public List<Price> GetAdvancePrice(int heroId)
        {
            HeroData heroData = GetHeroById(heroId);
            List<Price> prices = new List<Price>();
            HeroAdvancingData advancingData = _definitionsModel.HeroAdvancingDefModel.GetDefinition(heroData.GetLevel(), false, heroData.GetStars(), false);
            if (advancingData != null)
            {
                Price price = new Price();
                if (advancingData.currency_1_cost > 0)
                {
                    int priceDefId = _gameContext.PriceModel.GetPriceDefId(PriceType.Currencies, advancingData.currency_1);
                    price.Type = PriceType.Currencies;
                    price.Id = priceDefId;
                    price.Amount = advancingData.currency_1_cost;
                    prices.Add(price);
                }
                if (advancingData.currency_2_cost > 0)
                {
                    int priceDefId = _gameContext.PriceModel.GetPriceDefId(PriceType.Currencies, advancingData.currency_2);
                    price.Type = PriceType.Currencies;
                    price.Id = priceDefId;
                    price.Amount = advancingData.currency_2_cost;
                    prices.Add(price);
                }
            }

            return prices;
        }

        /// <summary>
        /// Only the session model is reset; the in-memory lists keep their heroes until
        /// RefreshHeroes runs again.
        /// </summary>
        public void Reset()
        {
            _heroesSessionModel.Reset();
        }

        /// <summary>
        /// Stores the item's definition id in the slot for its type and recalculates stats, then
        /// raises OnRecalculatedEvent before OnEquipItemEvent.
        /// </summary>
        public void EquipItem(HeroData heroData, ItemData itemData)
        {
            ItemType type = itemData.GetItemType();
            heroData.EquipItem(itemData.def_id, type);
            heroData.Calculate(_definitionsModel, this, _itemModel, _weaponModel);
            EventAggregator.Trigger(new OnRecalculatedEvent() {HeroData = heroData});
            EventAggregator.Trigger(new OnEquipItemEvent() { HeroData = heroData, ItemType = type});
        }

                   


        // returns item def id
        public int UnEquipItem(HeroData heroData, ItemType type)
        {
            // Stays 0 when the slot is empty, so callers such as UnequipAll can tell nothing was
            // removed. Otherwise it takes the def_id from ItemDefModel, read before the slot is
            // cleared to 0.
            int itemDefId = 0;
            int itemId = heroData.GetEquippedItemId(type);
            if (itemId != 0)
            {
                itemDefId = _gameContext.DefinitionsModel.ItemDefModel.GetDefinition(itemId, false).def_id;
                heroData.EquipItem(0, type);
                heroData.Calculate(_definitionsModel, this, _itemModel, _weaponModel);
                EventAggregator.Trigger(new OnRecalculatedEvent() { HeroData = heroData });
                EventAggregator.Trigger(new OnUnEquipItemEvent() { HeroData = heroData, ItemType = type });
            }

            return itemDefId;
        }

        public struct OnRecalculatedEvent : IEvent
        {
            public HeroData HeroData;
        }

        public struct OnUnEquipItemEvent : IEvent
        {
            public HeroData HeroData;
            public ItemType ItemType;
        }


        /// <summary>
        /// Acts only when a weapon is equipped: it clears the weapon on the hero, recalculates,
        /// raises events, and then passes the weapon to WeaponModel.UnEquipWeapon.
        /// </summary>
        public void UnEquipWeapon(HeroData heroData)
        {
            IWeaponDataReadOnly weaponData = heroData.WeaponData;
            if (weaponData != null)
            {
                heroData.UnEquipWeapon();
                heroData.Calculate(_definitionsModel, this, _itemModel, _weaponModel);
                EventAggregator.Trigger(new OnRecalculatedEvent() { HeroData = heroData });
                EventAggregator.Trigger(new OnUnEquipWeaponEvent() { HeroData = heroData });
                if (weaponData != null)
                {
                    _gameContext.WeaponModel.UnEquipWeapon(weaponData as WeaponData);
                }
            }
        }

        public struct OnUnEquipWeaponEvent : IEvent
        {
            public HeroData HeroData;
        }


        /// <summary>
        /// Unlike UnEquipWeapon, this does not notify WeaponModel; stats are recalculated before
        /// OnRecalculatedEvent and OnEquipWeaponEvent fire.
        /// </summary>
        public void EquipWeapon(HeroData heroData, WeaponData weaponData)
        {
            heroData.EquipWeapon(weaponData);
            heroData.Calculate(_definitionsModel, this, _itemModel, _weaponModel);
            EventAggregator.Trigger(new OnRecalculatedEvent() { HeroData = heroData });
            EventAggregator.Trigger(new OnEquipWeaponEvent() { HeroData = heroData });
        }
        
        public struct OnEquipWeaponEvent : IEvent
        {
            public HeroData HeroData;
        }


        public struct OnEquipItemEvent : IEvent
        {
            public HeroData HeroData;
            public ItemType ItemType;
        }
        
        // sortings
        public int SortByLevel(IHeroDataReadOnly x, IHeroDataReadOnly y)
        {
            // Comparers for List.Sort that put the higher level first (-1 places x before y); ties
            // fall through to power and then definition id. Levels 10 and 8 give -1, so the level
            // 10 hero sorts first.
            if (x.GetLevel() == y.GetLevel())
            {
                return SortByPower(x, y);
            }
            return x.GetLevel() > y.GetLevel() ? -1 : 1;
        }
        /// <summary>
        /// Same pattern by stars, highest first, with ties broken by power.
        /// </summary>
        public int SortByStars(IHeroDataReadOnly x, IHeroDataReadOnly y)
        {
            if (x.GetStars() == y.GetStars())
            {
                return SortByPower(x, y);
            }
            return x.GetStars() > y.GetStars() ? -1 : 1;
        }
        /// <summary>
        /// The only ascending comparer; equal power returns 0 with no further tie-break.
        /// </summary>
        public int SortByPowerAscending(IHeroDataReadOnly x, IHeroDataReadOnly y)
        {
            if (x.Power == y.Power)
            {
                return 0;
            }
            return x.Power > y.Power ? 1 : -1;
        }
        /// <summary>
        /// Highest power first; equal power falls back to SortByID.
        /// </summary>
        public int SortByPower(IHeroDataReadOnly x, IHeroDataReadOnly y)
        {
            if (x.Power == y.Power)
            {
                return SortByID(x, y);
            }
            return x.Power > y.Power ? -1 : 1;
        }
        
        /// <summary>
        /// Compares definition ids ordinally, so the order follows character codes rather than
        /// culture rules.
        /// </summary>
        public int SortByID(IHeroDataReadOnly x, IHeroDataReadOnly y)
        {
            if (x.DefId == y.DefId)
            {
                return 0;
            }
            return string.CompareOrdinal(x.DefId, y.DefId);
        }
        
        /// <summary>
        /// Owned status is read before AddNewHero, because that call marks the id as owned. With
        /// the list [4, 4] and hero 4 never owned, two heroes are added but NewHeroes holds 4 once.
        /// One OnHeroesAddedEvent covers the whole batch, after each hero's own events.
        /// </summary>
        public void AddNewHeroes(List<int> heroesList)
        {
            List<IHeroDataReadOnly> addedHeroes = new List<IHeroDataReadOnly>();
            List<int> newHeroes = new List<int>();
            foreach (int heroId in heroesList)
            {
                if (!_heroesSessionModel.WasHeroOwned(heroId))
                {
                    newHeroes.Add(heroId);
                }
                addedHeroes.Add(AddNewHero(heroId, 1));
            }

            EventAggregator.Trigger(new OnHeroesAddedEvent() { Heroes = addedHeroes, NewHeroes = newHeroes});
        }

        public struct OnHeroesAddedEvent : IEvent
        {
            public List<IHeroDataReadOnly> Heroes;
            public List<int> NewHeroes;
        }


        /// <summary>
        /// Matches by definition id, so it returns true if any instance of that hero is owned.
        /// </summary>
        public bool HasHero(string heroDefId)
        {
            
            foreach (HeroData playerHero in PlayerHeroes)
            {
                if (playerHero.DefId == heroDefId)
                {
                    return true;
                }
            }

            return false;


        }
        /// <summary>
        /// Instance id 0 is ignored, and only the campaign loop changes a lock; here the
        /// HeroLock.Campaign lock is cleared.
        /// </summary>
        public void OnHeroRemovedFromSquad(int heroInstId, Loop loop)
        {
            if (heroInstId == 0)
            {
                return;
            }

            if (loop == Loop.Campaign)
            {
                ChangeHeroLock(heroInstId, HeroLock.Campaign, false);
            }
        }

        /// <summary>
        /// Sets the campaign lock when a hero joins a campaign squad; id 0 and other loops do
        /// nothing.
        /// </summary>
        public void OnHeroAddedToSquad(int heroInstId, Loop loop)
        {
            if (heroInstId == 0)
            {
                return;
            }

            if (loop == Loop.Campaign)
            {
                ChangeHeroLock(heroInstId, HeroLock.Campaign, true);
            }
        }

        /// <summary>
        /// Changes the lock on the hero object and raises HeroLockChangedEvent with the new value.
        /// </summary>
        public void ChangeHeroLock(int heroInstId, HeroLock lockId, bool value)
        {
            HeroData heroData = GetHeroById(heroInstId);
            heroData.ChangeHeroLock(lockId, value);
            EventAggregator.Trigger(new HeroLockChangedEvent() { HeroData = heroData, Value = value});
        }

        public struct HeroLockChangedEvent : IEvent
        {
            public HeroData HeroData;
            public bool Value;
        }

        /// <summary>
        /// Collects the nonzero ids from every slot type except None.
        /// </summary>
        public List<int> GetEquippedItems(int heroInstId)
        {
            HeroData heroData = GetHeroById(heroInstId);
            List<int> items = new List<int>();
            // None is not a real slot and is skipped.
            foreach (ItemType value in System.Enum.GetValues(typeof(ItemType)))
            {
                if (value != ItemType.None)
                {
                    int itemId = heroData.GetEquippedItemId(value);
                    if (itemId != 0)
                    {
                        items.Add(itemId);
                    }

                }
            }
            return items;
        }

        /// <summary>
        /// Checks the weapon first, then returns at the first item slot with a nonzero id.
        /// </summary>
        public bool HasEquippedItemOrWeapon(int heroInstId)
        {
            HeroData heroData = GetHeroById(heroInstId);
            int weaponId = heroData.GetWeaponId();
            if (weaponId != 0)
            {
                return true;
            }

            foreach (ItemType value in System.Enum.GetValues(typeof(ItemType)))
            {
                if (value != ItemType.None)
                {
                    int itemId = heroData.GetEquippedItemId(value);
                    if (itemId != 0)
                    {
                        return true;
                    }

                }
            }

            return false;


        }
        
        /// <summary>
        /// Unequips the weapon, which goes back to WeaponModel, and every item slot, adding one of
        /// each removed item's definition back to ItemModel; each removal raises its own events.
        /// </summary>
        public void UnequipAll(int heroInstId)
        {
            HeroData hero = GetHeroById(heroInstId);
            UnEquipWeapon(hero);
            foreach (ItemType value in System.Enum.GetValues(typeof(ItemType)))
            {
                if (value != ItemType.None)
                {
                    int itemDefId = UnEquipItem(hero, value);
                    if (itemDefId != 0)
                    {
                        _gameContext.ItemModel.AddAmount(itemDefId, 1L);
                    }
                }
            }
        }

        private void CalculateHeroStats(HeroData heroData)
        {
            heroData.Calculate(_definitionsModel, this, _itemModel, _weaponModel);
        }

        /// <summary>
        /// Uses GetWeapon's default-weapon fallback, so a hero with no weapon equipped still gets a
        /// value.
        /// </summary>
        public double GetBonusStatValue(IHeroDataReadOnly heroData, StatName statName)
        {
            WeaponData weaponData = GetWeapon(heroData) as WeaponData;
            return weaponData.GetBonusStatValue(statName);
        }
        
        public struct HeroLevelUpedEvent : IEvent
        {
            public HeroData HeroData;
        }
        
        public struct OnHeroAdvancedEvent : IEvent
        {
            public HeroData HeroData;
        }

        public struct OnHeroEvolvedEvent : IEvent
        {
            public HeroData HeroData;
        }

        /// <summary>
        /// Raises EvolveLevel and clears the advance flag in the session model before
        /// recalculating, so the recalculated stats reflect the evolution.
        /// </summary>
        public void EvolveHero(int heroInstId)
        {
            HeroData heroData = GetHeroById(heroInstId);
            _heroesSessionModel.EvolveHero(heroInstId);
            _heroesSessionModel.SetAdvanceNeeded(heroInstId, false);

            heroData.Calculate(_definitionsModel, this, _itemModel, _weaponModel);
            EventAggregator.Trigger(new OnRecalculatedEvent() { HeroData = heroData });
            EventAggregator.Trigger(new OnHeroEvolvedEvent() { HeroData = heroData });
        }
        
        public int GetStorageCapacity()
        {
            return _heroesSessionModel.GetHeroesStorageCapacity();
        }
        
        /// <summary>
        /// An amount of 0 always fits; otherwise count plus amount must not exceed capacity. With
        /// 18 heroes and capacity 20, amount 2 gives true and amount 3 gives false.
        /// </summary>
        public bool IsEnoughStorageCapacity(int amount)
        {
            bool enough = amount == 0 || !(GetCount() + amount > GetStorageCapacity());
            return enough;
        }
        /// <summary>
        /// The price is built inline here rather than read from definitions.
        /// </summary>
        public List<Price> GetPriceOfStorageUpgrade()
        {
            return new List<Price>()
            {
                new Price()
                {
                    Type = PriceType.Currencies,
                    Id = 2,
                    Amount = 100
                }
            };

        }
        
        public int GetHeroesMaxStorageCapacity()
        {
            return _gameContext.DefinitionsModel.ConstantDefModel.Constants.max_heroes_capacity;
        }

        /// <summary>
        /// True while capacity is strictly below max_heroes_capacity from the constants.
        /// </summary>
        public bool CanUpgradeStorage()
        {
            if (GetStorageCapacity() < GetHeroesMaxStorageCapacity())
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Writes the new capacity, then raises OnStorageCapacityChangedEvent by type.
        /// </summary>
        public void SetHeroesStorageCapacity(int value)
        {
            _heroesSessionModel.SetHeroesStorageCapacity(value);
            EventAggregator.Trigger(typeof(OnStorageCapacityChangedEvent));
        }
        
        public int GetStorageUpgradeAmount()
        {
            return _gameContext.DefinitionsModel.ConstantDefModel.Constants.heroes_upgrade_amount;
        }
        
        public ItemType GetEquippedItemType(HeroData heroData, int dataItemDefId)
        {
            return heroData.GetEquippedItemType(dataItemDefId);
        }
        public int MaxHeroLevel()
        {
            return _gameContext.DefinitionsModel.ConstantDefModel.Constants.max_hero_level;
        }
    }
}
