/*
 * Applies rewards to the player's models and looks up reward definitions. Add routes each Reward
 * by its RewardType: currencies, items and shards get one call with Amount times multiple, while
 * heroes and weapons are created one at a time. GetRewardIcon and the two GetRewardDefId overloads
 * read definitions from DefinitionsModel. GenerateRandomReward turns a WeaponsRandom reward into a
 * concrete weapon and can roll a level. The constructor takes every model it uses from
 * GameContext.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Game
{
    public class RewardsModel : GameModel, IRewardsModel
    {
        private readonly CurrencyModel _currencyModel;
        private readonly ItemModel _itemModel;
        private readonly ShardModel _shardModel;
        private readonly HeroModel _heroModel;
        private readonly WeaponModel _weaponModel;
        private readonly DefinitionsModel _definitionsModel;
        /// <summary>
        /// Set only in the constructor, after all model references are taken; while it is false,
        /// GetRewardIcon logs a warning and returns null.
        /// </summary>
        private readonly bool _initialized = false;

        public RewardsModel(GameContext gameContext) : base(gameContext)
        {
            _definitionsModel = gameContext.DefinitionsModel;

            _currencyModel = gameContext.CurrencyModel;
            _itemModel = gameContext.ItemModel;
            _shardModel = gameContext.ShardModel;
            _heroModel = gameContext.HeroModel;
            _weaponModel = gameContext.WeaponModel;

            _initialized = true;
        }

        /// <summary>
        /// Applies each reward in list order with the same multiple.
        /// </summary>
        public void Add(List<Reward> rewards, int multiple = 1)
        {
            foreach (Reward reward in rewards)
            {
                Add(reward, multiple);
            }
        }

        /// <summary>
        /// Only Currencies, Items, Shards, Heroes and Weapons are applied; any other type, such as
        /// WeaponsRandom, falls through and adds nothing, and GenerateRandomReward converts
        /// WeaponsRandom into Weapons.
        /// </summary>
        public void Add(Reward reward, int multiple = 1)
        {
            switch (reward.RewardType)
            {
                case RewardType.Currencies:
                    // Example: Amount 50 with multiple 3 adds 150 in a single call.
                    _currencyModel.CurrencyAdd(reward.TypeId, reward.Amount * multiple);
                    break;
                case RewardType.Items:
                    _itemModel.AddAmount(reward.TypeId, reward.Amount * multiple);
                    break;
                case RewardType.Shards:
                    _shardModel.AddAmount(reward.TypeId, reward.Amount * multiple);
                    break;
                case RewardType.Heroes:
                {
                    // Heroes are added one per call: Amount 2 with multiple 3 makes 6 AddNewHero
                    // calls, and a zero or negative Amount or multiple creates none.
                    for (int i = 1; i <= multiple; i++)
                    {
                        for (int j = 1; j <= reward.Amount; j++)
                        {
                            _heroModel.AddNewHero(reward.TypeId, 1);
                        }
                    }

                    break;
                }
                case RewardType.Weapons:
                {
                    // Same counting as heroes: Amount times multiple calls, one weapon each.
                    for (int i = 1; i <= multiple; i++)
                    {
                        for (int j = 1; j <= reward.Amount; j++)
                        {
                            _weaponModel.AddNewWeapon(reward.TypeId, 1);
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Returns the sprite for currencies, shards and heroes and the icon for items and weapons;
        /// a missing definition logs a warning and returns null, and other reward types return null
        /// with no warning.
        /// </summary>
        public string GetRewardIcon(Reward reward)
        {
            if (_initialized)
            {
                switch (reward.RewardType)
                {
                    case RewardType.Currencies:
                    {
                        CurrencyDefData def = _definitionsModel.CurrencyDefModel.GetDefinition(reward.TypeId, false, true);
                        if (def != null)
                        {
                            return def.sprite;
                        }

                        Log.Warning("RewardsModel: missing currency definition: [" + reward.TypeId + "]");
                        return null;
                    }
                    case RewardType.Items:
                    {
                        ItemDefData def = _definitionsModel.ItemDefModel.GetDefinition(reward.TypeId, false, true);
                        if (def != null)
                        {
                            return def.icon;
                        }

                        Log.Warning("RewardsModel: missing item definition: [" + reward.TypeId + "]");
                        return null;
                    }
                    case RewardType.Shards:
                    {
                        ShardDefData def = _definitionsModel.ShardsDefModel.GetDefinition(reward.TypeId, false, true);
                        if (def != null)
                        {
                            return def.sprite;
                        }

                        Log.Warning("RewardsModel: missing shard definition: [" + reward.TypeId + "]");
                        return null;
                    }
                    case RewardType.Heroes:
                    {
                        HeroDefData def = _definitionsModel.HeroDefModel.GetDefinition(reward.TypeId, false, true);
                        if (def != null)
                        {
                            return def.sprite;
                        }

                        Log.Warning("RewardsModel: missing hero definition: [" + reward.TypeId + "]");
                        return null;
                    }
                    case RewardType.Weapons:
                    {
                        WeaponDefData def = _definitionsModel.WeaponsDefModel.GetDefinition(reward.TypeId, false, true);
                        if (def != null)
                        {
                            return def.icon;
                        }

                        Log.Warning("RewardsModel: missing weapon definition: [" + reward.TypeId + "]");
                        return null;
                    }
                }
            }
            else
            {
                Log.Warning("RewardsModel is not initialized!");
            }

            return null;
        }

        /// <summary>
        /// Maps a string id to the numeric def_id for the reward type; 0 means no definition was
        /// found or the type is not covered. Unlike GetRewardIcon, this also covers WeaponsRandom.
        /// </summary>
        public int GetRewardDefId(RewardType rewardType, string itemId)
        {
            switch (rewardType)
            {
                case RewardType.Currencies:
                    return _definitionsModel.CurrencyDefModel.GetDefinition(itemId, true)?.def_id ?? 0;
                case RewardType.Items:
                    return _definitionsModel.ItemDefModel.GetDefinition(itemId, true)?.def_id ?? 0;
                case RewardType.WeaponsRandom:
                    return _definitionsModel.WeaponsRandomDefModel.GetDefinition(itemId, true)?.def_id ?? 0;
                case RewardType.Weapons:
                    return _definitionsModel.WeaponsDefModel.GetDefinition(itemId, true)?.def_id ?? 0;
                case RewardType.Heroes:
                    return _definitionsModel.HeroDefModel.GetDefinition(itemId, true)?.def_id ?? 0;
                case RewardType.Shards:
                    return _definitionsModel.ShardsDefModel.GetDefinition(itemId, true)?.def_id ?? 0;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// The same mapping keyed by a numeric id, with the same 0 result for a missing definition
        /// or an unlisted type.
        /// </summary>
        public int GetRewardDefId(RewardType rewardType, int itemId)
        {
            switch (rewardType)
            {
                case RewardType.Currencies:
                    return _definitionsModel.CurrencyDefModel.GetDefinition(itemId, true, true)?.def_id ?? 0;
                case RewardType.Items:
                    return _definitionsModel.ItemDefModel.GetDefinition(itemId, true, true)?.def_id ?? 0;
                case RewardType.WeaponsRandom:
                    return _definitionsModel.WeaponsRandomDefModel.GetDefinition(itemId, true, true)?.def_id ?? 0;
                case RewardType.Weapons:
                    return _definitionsModel.WeaponsDefModel.GetDefinition(itemId, true, true)?.def_id ?? 0;
                case RewardType.Heroes:
                    return _definitionsModel.HeroDefModel.GetDefinition(itemId, true, true)?.def_id ?? 0;
                case RewardType.Shards:
                    return _definitionsModel.ShardsDefModel.GetDefinition(itemId, true, true)?.def_id ?? 0;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Callers should use the returned reward, which carries the new TypeId, RewardType and
        /// Level.
        /// </summary>
        public Reward GenerateRandomReward(RandomGeneratorModel randomGeneratorModel, Reward reward, LevelRange levelRange)
        {
            if (reward.RewardType == RewardType.WeaponsRandom)
            {
                // The WeaponsRandom definition gives a weapon class and quality, and the pick is
                // made among weapons that match both.
                WeaponRandomDefData defData = _gameContext.DefinitionsModel.WeaponsRandomDefModel.GetDefinition(reward.TypeId, false, true);
                List<WeaponDefData> weapons = _gameContext.DefinitionsModel.WeaponsDefModel.GetDefinitionsByFilterWithoutDefault(
                    defData.weapon_class, defData.weapon_quality);
                // weapons[randomNumber] needs an index below weapons.Count, so this relies on
                // GetRandomInt staying below its upper bound, as the MaxLevel + 1 call below also
                // does.
                int randomNumber = randomGeneratorModel.GetRandomInt(0, weapons.Count);
                reward.TypeId = weapons[randomNumber].def_id;
                // After this the reward is an ordinary Weapons reward that Add can apply.
                reward.RewardType = RewardType.Weapons;
            }

            // A null range or a MaxLevel of 0 or less leaves reward.Level unchanged; MinLevel 3
            // and MaxLevel 5 pass (3, 6), giving 3, 4 or 5 under that exclusive bound.
            if (levelRange != null && levelRange.MaxLevel > 0)
            {
                reward.Level = randomGeneratorModel.GetRandomInt(levelRange.MinLevel, levelRange.MaxLevel + 1);
            }

            return reward;
        }
    }
}
