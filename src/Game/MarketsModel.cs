/*
 * Owns every market model and exposes per-market operations by string id, raising events so other
 * models and views can react. The constructor registers the markets envelope and session model
 * with the game context. LoadSessionData then builds one MarketModel for each Market enum value
 * and rebuilds its items from saved entries, and Start seeds each market's generator. Tick does
 * nothing until loading has run; after that it polls the free refresh timers about once per second
 * of real time and raises a ready event when one expires.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Game
{
    public class MarketsModel : GameModel, IMarketsModel
    {
        /// <summary>
        /// Raised after a market's items are regenerated or an item is bought.
        /// </summary>
        public struct OnMarketChangedEvent : IEvent
        {
            public string MarketId { get; set; }
        }

        /// <summary>
        /// Raised after a market's free refresh timer is restarted.
        /// </summary>
        public struct OnRestartRefreshMarketEvent : IEvent
        {
            public string MarketId { get; set; }
        }
        
        /// <summary>
        /// Raised by Tick when a market's free refresh cooldown runs out.
        /// </summary>
        public struct OnFreeRefreshReadyEvent : IEvent
        {
            public string MarketId { get; set; }
        }
        
        private readonly MarketsSessionModel _marketsSessionModel;
        private readonly DefModel<MarketsDefData, MarketDefData> _marketsDefModel;
        private readonly MarketRewardsDefModel _marketRewardsDefModel;
        private readonly PriceModel _priceModel;
        
        /// <summary>
        /// Set by LoadSessionData; until then Tick returns at once because Markets is still empty.
        /// </summary>
        private bool _started;
        /// <summary>
        /// Time.realtimeSinceStartup at the last timer poll, used to throttle Tick.
        /// </summary>
        private double _lastUpdate;


        public MarketsModel(GameContext gameContext) : base(gameContext)
        {
            _lastUpdate = 0;
            _marketsDefModel = gameContext.DefinitionsModel.MarketsDefModel;
            _marketRewardsDefModel = gameContext.DefinitionsModel.MarketRewardsDefModel;
            _priceModel = gameContext.PriceModel;
            
            // The envelope and the session model share the "markets" key, which is how saved data
            // is matched to this model.
            _progressModelEnvelope = new MarketsEnvelope();
            gameContext.RegisterEnvelope(MarketsEnvelope.Id, typeof(MarketsEnvelope));

            Markets = new Dictionary<string, MarketModel>();
            
            _marketsSessionModel = new MarketsSessionModel();
            gameContext.RegisterSessionModel(MarketsEnvelope.Id, _marketsSessionModel);
        }
        
        public Dictionary<string, MarketModel> Markets { get; }

        
        public override void Start()
        {
            base.Start();

            // Only markets already in the dictionary are started, so LoadSessionData must fill
            // Markets before Start for Refresh to have a random generator.
            foreach (KeyValuePair<string, MarketModel> keyValuePair in Markets)
            {
                keyValuePair.Value.Start();
            }
        }
        
        public override void LoadSessionData()
        {
            _started = true;

            // One market is created per enum value and keyed by its name; Dictionary.Add throws on
            // a repeated key, so this runs once per model instance.
            foreach (Market marketId in  Enum.GetValues(typeof(Market)))
            {
                MarketDefData marketDefData = _marketsDefModel.GetDefinition(marketId.ToString(), false);
                MarketModel marketModel = new MarketModel(_gameContext, marketId, _marketsSessionModel, marketDefData,
                    _marketRewardsDefModel.GetMarketRewardsDefinition(marketId.ToString()), _gameContext.PlayerModelReadOnly);
                
                Markets.Add(marketId.ToString(), marketModel);

                foreach (MarketRewardSessionData marketRewardSessionData in marketModel.Items)
                {
                    // Saved entries are resolved by numeric def_id; whatever comes back is passed
                    // on, and a null definition is logged and skipped there.
                    MarketRewardDefData marketRewardDefData = _marketRewardsDefModel.GetDefinition(marketRewardSessionData.DefId, false, true);
                    marketModel.AddMarketItemFromSessionData(marketRewardSessionData, marketRewardDefData);
                }
            }
        }

        public double SecondsToFreeRefresh(string marketId)
        {
            // The indexer throws KeyNotFoundException for ids that are not Market enum names, and
            // the same holds for the other per-market methods.
            return Markets[marketId].SecondsToFreeRefresh();
        }

        public bool NeedCreate(string marketId)
        {
            return Markets[marketId].NeedCreate();
        }

        public void Refresh(string marketId)
        {
            Markets[marketId].Refresh();
            // The event fires after the items are replaced, so listeners read the new offer.
            EventAggregator.Trigger(new OnMarketChangedEvent{MarketId = marketId});
        }

        public void RestartFreeRefreshTimer(string marketId)
        {
            Markets[marketId].RestartFreeRefreshTimer();
            EventAggregator.Trigger(new OnRestartRefreshMarketEvent{MarketId = marketId});
        }

        public bool CanBeFreeRefreshed(string marketId)
        {
            return Markets[marketId].CanBeFreeRefreshed();
        }

        public void BuyItem(string marketId, string id)
        {
            // MarketRewardData is a struct and the loop variable is a copy, but its session entry
            // is a shared reference, so the increment lands in saved data.
            foreach (MarketRewardData marketRewardData in Markets[marketId].MarketItems)
            {
                // Matches the definition's string id, and only the first matching item is counted.
                if (marketRewardData.DefId == id)
                {
                    marketRewardData.MarketRewardSessionData.BuyCount++;
                    EventAggregator.Trigger(new OnMarketChangedEvent{MarketId = marketId});
                    return;
                }
            }
            
            // Reached only when no current item has this id; nothing changes and no event fires.
            Log.Error("MarketModel failed to buy item with id:"+id +", this item is not in current market items");
        }

        public override void Tick()
        {
            if (!_started)
            {
                return;
            }

            // Example: after a poll at 10.2 seconds, the next one happens only once more than 11.2
            // seconds of real time have passed.
            if (Time.realtimeSinceStartup - _lastUpdate > 1)
            {
                _lastUpdate = Time.realtimeSinceStartup;
                
                foreach (KeyValuePair<string, MarketModel> keyValuePair in Markets)
                {
                    // CheckReady records each market's remaining time, so it has to run on every
                    // poll to catch the transition; && skips it for markets with free refresh
                    // disabled.
                    if (keyValuePair.Value.CanBeFreeRefreshed() && keyValuePair.Value.CheckReady())
                    {
                        EventAggregator.Trigger(new OnFreeRefreshReadyEvent{MarketId = keyValuePair.Value.MarketId.ToString()});
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns refresh prices.'
        /// </summary>
        /// <param name="marketID"></param>
        public Price GetRefreshPrice(string marketID)
        {
            // Reads the definition again by id rather than through Markets, then maps
            // refresh_price_id to a currency price index through the price model.
            MarketDefData marketDef = _marketsDefModel.GetDefinition(marketID, false);
            int priceIndex = _priceModel.GetPriceDefId(PriceType.Currencies, marketDef.refresh_price_id);
            Price price = Price.GetCurrencyPrice(priceIndex, marketDef.refresh_price_amount);
            return price;
        }
    }
}
