/*
 * Keeps the player's shard collection as a list of ShardData built from shard definitions and the
 * per-player amounts held in ShardsSessionModel. The constructor registers that session model and
 * the ShardsEnvelope type under the "shard_storage" key. LoadSessionData rebuilds both lists from
 * the session. AddAmount changes an amount in the session model first, writes an added or removed
 * log entry, then refreshes the matching cached ShardData and raises OnShardChangedEvent.
 * PlayerShards and PlayerShardsReadOnly hold the same ShardData objects in the same order. Start
 * must run before GenerateHeroFromShard or GenerateWeaponFromShard, since it creates the random
 * generator both draw from.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.CatsApplication;
using DalleMex.FightCore;

namespace DalleMex.Game
{
    public class ShardModel : GameModel, IShardModel
    {
        /// <summary>
        /// Raised from CreateShardData only for definitions with a non-empty sprite: while loading,
        /// when a shard is first added, and from CreateNewShardData.
        /// </summary>
        public struct OnNewShardEvent : IEvent
        {
            public ShardData ShardData;
        }

        /// <summary>
        /// Raised by AddAmount after the cached ShardData is refreshed; beforeAmount is the session
        /// amount read before the change, so a listener can work out the delta.
        /// </summary>
        public struct OnShardChangedEvent : IEvent
        {
            public ShardData shardData;
            public long beforeAmount;
        }

        private readonly DefModel<ShardsDefData, ShardDefData> _shardsDefModel;
        private readonly ShardsSessionModel _shardsSessionModel;
        /// <summary>
        /// Not readonly because Start creates it after construction.
        /// </summary>
        private RandomGeneratorModel _randomGeneratorModel;

        public ShardModel(GameContext gameContext) : base(gameContext)
        {
            _shardsDefModel = gameContext.DefinitionsModel.ShardsDefModel;
            PlayerShards = new List<ShardData>();
            PlayerShardsReadOnly = new List<IShardDataReadOnly>();

            _progressModelEnvelope = new ShardsEnvelope();
            gameContext.RegisterEnvelope("shard_storage", typeof(ShardsEnvelope));

            _shardsSessionModel = new ShardsSessionModel();
            gameContext.RegisterSessionModel("shard_storage", _shardsSessionModel);
        }

        public List<ShardData> PlayerShards { get; }

        public List<IShardDataReadOnly> PlayerShardsReadOnly { get; }

        public override void Start()
        {
            // Uses the SeedType.Shard seed of the context's SeedModel.
            _randomGeneratorModel = new RandomGeneratorModel(_gameContext.SeedModel, SeedType.Shard);
        }

        public override void LoadSessionData()
        {
            RefreshShards();
        }

        private void RefreshShards()
        {
            // Both lists are cleared together so a reload replaces rather than appends, keeping
            // them the same length and order.
            PlayerShards.Clear();
            PlayerShardsReadOnly.Clear();

            ShardsSessionData sessionData = _shardsSessionModel.GetData();
            foreach (ShardSessionData session in sessionData.Shards)
            {
                ShardDefData shardDef = _shardsDefModel.GetDefinition(session.DefId, false, true);
                ShardData shardData = CreateShardData(shardDef, session);
                PlayerShards.Add(shardData);
                PlayerShardsReadOnly.Add(shardData);
            }
        }

        /// <summary>
        /// Searches the cached list by definition id first. When the shard is absent it returns a
        /// fresh ShardData instead of null, with its definition filled in for any non-zero id, so
        /// GetShardAmount can call GetAmount on the result directly. Id 0 gives a ShardData with no
        /// definition.
        /// </summary>
        public ShardData GetShardById(int shardId)
        {
            for (int i = 0; i < PlayerShards.Count; i++)
            {
                ShardData data = PlayerShards[i];
                if (data.Definition.def_id == shardId) return data;
            }

            ShardData result = new ShardData();
            if (shardId != 0)
            {
                ShardDefData shardDef = _shardsDefModel.GetDefinition(shardId, false, true);
                result.Definition = shardDef;
            }
            return result;
        }

        /// <summary>
        /// With no session passed, the session model's record for the definition id is used. Every
        /// path that builds a ShardData (loading, the first AddAmount for a shard,
        /// CreateNewShardData) comes through here and so raises OnNewShardEvent when the sprite is
        /// set.
        /// </summary>
        private ShardData CreateShardData(ShardDefData def, ShardSessionData session = null)
        {
            ShardData shardData = new ShardData();
            shardData.Definition = def;
            session = session ?? _shardsSessionModel.GetShardSessionData(def.def_id);

            shardData.SetSessionData(session);
            if (!string.IsNullOrEmpty(def.sprite))
            {
                EventAggregator.Trigger(new OnNewShardEvent() {ShardData = shardData});
            }

            return shardData;
        }

        /// <summary>
        /// Finds the cached shard by definition id and swaps in the new session data. ShardData is
        /// a reference type (CreateNewShardData returns null for it), so the change is also visible
        /// through PlayerShardsReadOnly. A shard seen for the first time is built and appended to
        /// both lists.
        /// </summary>
        private ShardData UpdateShardData(ShardSessionData sessionData)
        {
            for (int i = 0; i < PlayerShards.Count; ++i)
            {
                if (PlayerShards[i].Definition.def_id == sessionData.DefId)
                {
                    ShardData shardData = PlayerShards[i];
                    shardData.SetSessionData(sessionData);
                    PlayerShards[i] = shardData;
                    return PlayerShards[i];
                }
            }
            ShardDefData def = _shardsDefModel.GetDefinition(sessionData.DefId, false, true);
            ShardData newShardData = CreateShardData(def, sessionData);
            PlayerShards.Add(newShardData);
            PlayerShardsReadOnly.Add(newShardData);

            return newShardData;
        }

        public void AddAmount(int shardId, long amount)
        {
            // Must be read before the session model changes the amount; this is the beforeAmount
            // carried by OnShardChangedEvent.
            long beforeAmount = _shardsSessionModel.GetShardAmount(shardId);
            _shardsSessionModel.AddAmount(shardId, amount);

            // Any amount not above zero is logged as a removal with its sign flipped: amount -5
            // logs ShardRemovedEventLog with Amount 5, and amount 0 logs a removal of 0.
            if (amount > 0)
            {
                SaveLogEvent(new ShardAddedEventLog
                {
                    DefId = shardId,
                    Amount = amount
                });
            }
            else
            {
                SaveLogEvent(new ShardRemovedEventLog
                {
                    DefId = shardId,
                    Amount = -amount
                });
            }
            // Reads the updated session record back and syncs the cached ShardData, adding it to
            // the lists if this shard had no entry yet.
            ShardData shardData = UpdateShardData(_shardsSessionModel.GetShardSessionData(shardId, false));
            EventAggregator.Trigger(new OnShardChangedEvent
            {
                shardData = shardData,
                beforeAmount = beforeAmount
            });
        }

        public long GetShardAmount(int shardId)
        {
            ShardData data = GetShardById(shardId);
            return data.GetAmount();
        }

        /// <summary>
        /// Only resets the session model; PlayerShards keeps its entries until RefreshShards runs
        /// again through LoadSessionData.
        /// </summary>
        public void Reset()
        {
            _shardsSessionModel.Reset();
        }

        /// <summary>
        /// Builds a detached ShardData for the given amount without touching the session model or
        /// the player lists. It logs an error and returns null when the definition lookup gives
        /// null.
        /// </summary>
        public ShardData CreateNewShardData(int definitionId, long amount)
        {
            ShardDefData shardDef = _shardsDefModel.GetDefinition(definitionId, false, true);
            if (shardDef == null)
            {
                UnityEngine.Debug.LogError("ShardModel.CreateNewShardData(): missing shard definition [" + definitionId + "]!");
                return null;
            }

            ShardSessionData session = new ShardSessionData {DefId = definitionId, Amount = amount};
            return CreateShardData(shardDef, session);
        }

        /// <summary>
        /// Example with Stars 3, no TargetId, Element "Fire", Profession "Mage" and ShardType Hero:
        /// Name is replaced by "3-Star ", then "Fire ", "Mage " and "Hero Shard" are appended,
        /// giving "3-Star Fire Mage Hero Shard". With a TargetId, the title instead ends in the
        /// hero or weapon definition's name, and only for the Hero or Weapon types.
        /// </summary>
        public string GetShardTitle(IShardDataReadOnly shardData)
        {
            string shardTitle = shardData.Name;

            if (shardData.Stars > 0)
            {
                shardTitle = shardData.Stars + "-Star ";
            }

            if (!string.IsNullOrEmpty(shardData.TargetId))
            {
                if (shardData.ShardType == ShardType.Hero)
                {
                    HeroDefData shardHeroDef =
                        _gameContext.DefinitionsModel.HeroDefModel.GetDefinition(shardData.TargetId);
                    if (shardHeroDef != null)
                    {
                        shardTitle += shardHeroDef.name;
                    }
                }

                if (shardData.ShardType == ShardType.Weapon)
                {
                    WeaponDefData shardMainHand =
                        _gameContext.DefinitionsModel.WeaponsDefModel.GetDefinition(shardData.TargetId);
                    if (shardMainHand != null)
                    {
                        shardTitle += shardMainHand.name;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(shardData.Element))
                {
                    shardTitle += shardData.Element + " ";
                }
                if (!string.IsNullOrEmpty(shardData.Profession))
                {
                    shardTitle += shardData.Profession + " ";
                }
                shardTitle += shardData.ShardType + " Shard";
            }

            return shardTitle;
        }

        /// <summary>
        /// Picks at random one hero definition matching the shard's target id, stars, element and
        /// profession, and returns its def_id. When none match, it logs an error naming the shard's
        /// id_shard and returns 0.
        /// </summary>
        public int GenerateHeroFromShard(ShardDefData shardDefinition)
        {
            List<HeroDefData> definitionsByFilter = _gameContext.DefinitionsModel.HeroDefModel.GetDefinitionsByFilter(shardDefinition.target_id, shardDefinition.stars, shardDefinition.element, shardDefinition.profession);
            if (definitionsByFilter.Count > 0)
            {
                int randomInt = _randomGeneratorModel.GetRandomInt(0, definitionsByFilter.Count);
                HeroDefData hero = definitionsByFilter[randomInt];
                return hero.def_id;
            }
            Log.Error("Chyba definicia hrdinu pre shard: " + shardDefinition.id_shard);
            return 0;
        }

        /// <summary>
        /// Same random pick over weapon definitions filtered by target id and profession; returns
        /// the chosen id_weapon.
        /// </summary>
        public string GenerateWeaponFromShard(ShardDefData shardDefinition)
        {
            List<WeaponDefData> definitionsByFilter = _gameContext.DefinitionsModel.WeaponsDefModel.GetDefinitionsByFilter(shardDefinition.target_id, shardDefinition.profession);
            int randomInt = _randomGeneratorModel.GetRandomInt(0, definitionsByFilter.Count);
            WeaponDefData weapon = definitionsByFilter[randomInt];
            return weapon.id_weapon;
        }
    }
}
