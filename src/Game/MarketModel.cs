/*
 * Holds one market's current offer, where MarketItems pairs each reward definition with its saved
 * session entry, and the shared MarketSessionData (items list plus last refresh time) is what gets
 * persisted. Offers are rebuilt from saved entries through AddMarketItemFromSessionData or
 * generated by Refresh. Refresh filters definitions by player level, draws up to items_count of
 * them by weight without replacement, and records new session entries. Start must run before
 * Refresh because it creates the seeded random generator. A cooldown measured against backend time
 * drives free refreshes, and CheckReady reports the moment it runs out.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Pairs a reward definition with its session entry; Equals and the == and != operators compare
    /// only the string DefId, so two values with different session entries count as equal when they
    /// share a definition id.
    /// </summary>
    public struct MarketRewardData
    {
        /// <summary>
        /// Copied from the definition's string id, not its numeric def_id; IsEmpty, equality and
        /// the lookup in BuyItem all key on it.
        /// </summary>
        public string DefId;
        
        public MarketRewardDefData MarketRewardDefData;
        
        /// <summary>
        /// A reference to the entry stored in the market's session list, so changing BuyCount
        /// through any copy of this struct updates the saved data.
        /// </summary>
        public MarketRewardSessionData MarketRewardSessionData;


        public bool IsEmpty()
        {
            // A default-constructed value has a null DefId and counts as empty.
            return string.IsNullOrEmpty(DefId);
        }


        public override bool Equals(object obj)
        {
            // Unboxes obj directly, so it expects another MarketRewardData.
            MarketRewardData toCompare = (MarketRewardData) obj;
            return DefId.Equals(toCompare.DefId);
        }
        
        public override int GetHashCode()
        {
            // Uses the definition's numeric def_id as the hash, so MarketRewardDefData must be set
            // before the value is hashed.
            return MarketRewardDefData.def_id;
        }
            
        public static bool operator == (MarketRewardData h1, MarketRewardData h2)
        {
            return h1.DefId == h2.DefId;
        }

        public static bool operator != (MarketRewardData h1, MarketRewardData h2)
        {
            return h1.DefId != h2.DefId;
        }
    }

    public class MarketModel 
    {
        /// <summary>
        /// Not readonly because it is created in Start rather than in the constructor; it stays
        /// null until Start runs.
        /// </summary>
        private RandomGeneratorModel _randomGeneratorModel;
        private readonly MarketsSessionModel _marketsSessionModel;
        private readonly MarketSessionData _marketSessionData;
        private readonly MarketDefData _definition;
        private readonly List<MarketRewardDefData> _rewardsDefinitions;
        private readonly IPlayerModel _playerModel;
        
        /// <summary>
        /// Remaining seconds seen by the previous CheckReady call; it starts at 0, so the first
        /// check can never report ready.
        /// </summary>
        private double _secondsToFreeRefreshLastCheck;
        private readonly GameContext _gameContext;

        public MarketModel(GameContext gameContext, Market marketId, MarketsSessionModel marketsSessionModel, MarketDefData definition,
            List<MarketRewardDefData> rewardsDefinitions, IPlayerModel playerModel)
        {
            MarketItems = new List<MarketRewardData>();
            
            MarketId = marketId;
            _definition = definition;
            _rewardsDefinitions = rewardsDefinitions;
            _marketsSessionModel = marketsSessionModel;
            _playerModel = playerModel;
            
            _gameContext = gameContext;
            
            // The session model returns the existing entry for this def_id or creates and
            // registers an empty one, so this is never null and edits to it go straight into saved
            // data.
            _marketSessionData = _marketsSessionModel.GetMarket(_definition.def_id);
        }

        public Market MarketId { get; }

        public List<MarketRewardData> MarketItems { get; }

        /// <summary>
        /// Exposes the persisted session entries themselves; MarketsModel walks them on load to
        /// rebuild MarketItems.
        /// </summary>
        public List<MarketRewardSessionData> Items => _marketSessionData.Items;

        
        public void Start()
        {
            // Seeded from the shared seed model by market type and def_id, so Refresh draws from
            // this market's own sequence.
            _randomGeneratorModel = new RandomGeneratorModel(_gameContext.SeedModel, SeedType.Market, _definition.def_id);
        }

        /// <summary>
        /// Returns true if free refresh is enabled.
        /// </summary>
        /// <returns></returns>
        public bool CanBeFreeRefreshed()
        {
            // A cooldown of 0 or less disables free refresh.
            return _definition.free_refresh_cooldown > 0;
        }

        /// <summary>
        /// Returns seconds to free refresh.
        /// </summary>
        /// <returns></returns>
        public double SecondsToFreeRefresh()
        {
            // With no recorded refresh time there is no running cooldown, so 0 is returned.
            if (_marketSessionData.RefreshedAt != null)
            {
                // Example: a cooldown of 3600 with 1000 seconds elapsed since RefreshedAt returns
                // 2600; from 3600 seconds elapsed onward the result is 0.
                double secondsElapsed = _gameContext.BackendTime.GetTime().SecondsElapsed(_marketSessionData.RefreshedAt.Value);
                
                if (secondsElapsed < _definition.free_refresh_cooldown)
                {
                    return _definition.free_refresh_cooldown - secondsElapsed;
                }
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Loads market reward from saved session. 
        /// </summary>
        /// <param name="marketRewardSessionData"></param>
        /// <param name="marketRewardDefData"></param>
        public void AddMarketItemFromSessionData(MarketRewardSessionData marketRewardSessionData, MarketRewardDefData marketRewardDefData)
        {
            // A saved entry whose definition is missing is logged and skipped, so MarketItems can
            // end up shorter than Items.
            if (marketRewardDefData == null)
            {
                Log.Error("Missing market item definition for: " + marketRewardSessionData.DefId);
                return;
            }
            
            MarketRewardData marketRewardData = new MarketRewardData();
            marketRewardData.MarketRewardDefData = marketRewardDefData;
            marketRewardData.DefId = marketRewardDefData.id;
            marketRewardData.MarketRewardSessionData = marketRewardSessionData;
            
            MarketItems.Add(marketRewardData);
        }
        
        /// <summary>
        /// Returns true if need create new market with new items.
        /// </summary>
        /// <returns></returns>
        public bool NeedCreate()
        {
            // An empty session list means nothing has been generated yet, so the caller should run
            // Refresh.
            if (_marketSessionData.Items.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refreshes market. Reload new items.
        /// </summary>
        public void Refresh()
        {
            // Both lists are cleared together so saved entries and MarketItems stay in step;
            // previous buy counts go with them.
            _marketSessionData.Items.Clear();
            MarketItems.Clear();
            
            List<MarketRewardDefData> rewardDefsToGenerate = new List<MarketRewardDefData>();
            
            // Only definitions that pass the player level limits enter the draw pool.
            foreach (MarketRewardDefData marketRewardDefData in _rewardsDefinitions)
            {
                if (CheckConstraints(marketRewardDefData))
                {
                    rewardDefsToGenerate.Add(marketRewardDefData);
                }
            }
            
            List<MarketRewardDefData> resultRewardDefs = new List<MarketRewardDefData>();
            List<int> weights = new List<int>();

            // Weighted draw without replacement that stops after items_count picks or when the
            // pool is empty. Example: 5 eligible definitions and items_count 3 give 3 distinct
            // picks; with 2 eligible only 2 are picked.
            while (rewardDefsToGenerate.Count > 0 && resultRewardDefs.Count < _definition.items_count)
            {
                // Weights are rebuilt on each pass because the pool shrinks after every pick,
                // which keeps the drawn index aligned with rewardDefsToGenerate.
                weights.Clear();
                foreach (MarketRewardDefData marketRewardDefData in rewardDefsToGenerate)
                {
                    weights.Add(marketRewardDefData.weight);
                }

                int index = _randomGeneratorModel.RandomIndexByWeights(weights);
                
                resultRewardDefs.Add(rewardDefsToGenerate[index]);
                // Removing the pick keeps the same definition from appearing twice in one offer.
                rewardDefsToGenerate.RemoveAt(index);
            }
            
            // Sorting by def_id makes the saved and displayed order independent of draw order.
            resultRewardDefs.Sort(SortByDefId);
            
            // Definitions with an empty item_type are dropped at this step, so the final offer can
            // hold fewer items than were drawn.
            foreach (MarketRewardDefData marketRewardDefData in resultRewardDefs)
            {
                AddMarketItemFromDefinitionData(marketRewardDefData);
            }
        }
        
        /// <summary>
        /// Comparison for List.Sort that orders definitions by ascending numeric def_id.
        /// </summary>
        private int SortByDefId(MarketRewardDefData x, MarketRewardDefData y)
        {
            if (x.def_id == y.def_id)
            {
                return 0;
            }
            if (x.def_id > y.def_id)
            {
                return 1;
            }
            
            return -1;
        }

        /// <summary>
        /// Restart refresh timer.
        /// </summary>
        public void RestartFreeRefreshTimer()
        {
            // Stamping the backend time restarts the cooldown that SecondsToFreeRefresh measures.
            _marketSessionData.RefreshedAt = _gameContext.BackendTime.GetTime();
        }

        private void AddMarketItemFromDefinitionData(MarketRewardDefData marketRewardDefData)
        {
            if (!string.IsNullOrEmpty(marketRewardDefData.item_type))
            {
                MarketRewardSessionData marketRewardSessionData = new MarketRewardSessionData();
                // The session entry stores the numeric def_id while the MarketRewardData below
                // keys on the string id; on load, MarketsModel resolves the definition from this
                // number.
                marketRewardSessionData.DefId = marketRewardDefData.def_id;
                marketRewardSessionData.BuyCount = 0;
                    
                _marketSessionData.Items.Add(marketRewardSessionData);
                    
                MarketRewardData marketRewardData = new MarketRewardData();
                marketRewardData.MarketRewardDefData = marketRewardDefData;
                marketRewardData.DefId = marketRewardDefData.id;
                marketRewardData.MarketRewardSessionData = marketRewardSessionData;
                
                MarketItems.Add(marketRewardData);
            }
        }

        /// <summary>
        /// Checks player level for items.
        /// </summary>
        /// <param name="marketRewardDefData"></param>
        /// <returns></returns>
        private bool CheckConstraints(MarketRewardDefData marketRewardDefData)
        {
            // The level range is inclusive, and a max_player_level of 0 means no upper bound.
            // Example: min 5 and max 0 admit level 5 and above; min 5 and max 10 reject level 11.
            int playerLevel = _playerModel.GetLevel();
            if (playerLevel < marketRewardDefData.min_player_level)
            {
                return false;
            }

            if (marketRewardDefData.max_player_level != 0 && playerLevel > marketRewardDefData.max_player_level)
            {
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Check if timer si reaching zero and is ready for free refresh.
        /// </summary>
        /// <returns></returns>
        public bool CheckReady()
        {
            // Edge trigger that returns true only on the call where the remaining time goes from
            // positive to zero; later polls return false until the timer is restarted and counts
            // down again.
            double timerLastCheck = _secondsToFreeRefreshLastCheck;
            _secondsToFreeRefreshLastCheck = SecondsToFreeRefresh();

            if (timerLastCheck > 0 && _secondsToFreeRefreshLastCheck <= 0)
            {
                return true;
            }
            
            return false;
        }
    }
}
