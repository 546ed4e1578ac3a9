/*
 * Defines the serializable save data for markets: per-market entries holding the generated items,
 * their buy counts and the last refresh time, grouped under the "markets" envelope.
 * MarketsSessionModel holds the current data and hands out per-market entries, creating any that
 * are missing.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
    [Serializable]
    public class MarketRewardSessionData
    {
        /// <summary>
        /// Numeric def_id of the reward definition.
        /// </summary>
        public int DefId;
        
        /// <summary>
        /// Set to 0 when the item is generated; BuyItem increments it.
        /// </summary>
        public int BuyCount;
    }
    
    [Serializable]
    public class MarketSessionData
    {
        public List<MarketRewardSessionData> Items;
        
        /// <summary>
        /// Null until a refresh timer is first started.
        /// </summary>
        public Nullable<DateTime> RefreshedAt;

        /// <summary>
        /// def_id of the market definition this entry belongs to.
        /// </summary>
        public int DefId;

        public MarketSessionData()
        {
            Items = new List<MarketRewardSessionData>();
        }
    }

    [Serializable]
    public class MarketsSessionData : ISessionData
    {
        public List<MarketSessionData> Markets;

        public MarketsSessionData()
        {
            Markets = new List<MarketSessionData>();
        }

        public MarketSessionData GetMarket(int marketId)
        {
            // Linear search by def_id; an unknown id gets a new empty entry appended, so every
            // call returns a usable entry that is also saved.
            foreach (MarketSessionData marketSessionData in Markets)
            {
                if (marketSessionData.DefId == marketId)
                {
                    return marketSessionData;
                }
            }
            
            MarketSessionData marketData = new MarketSessionData();
            marketData.DefId = marketId;
            Markets.Add(marketData);
            return marketData;
        }
    }
    
    [Serializable]
    public class MarketsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "markets";
        
        public MarketsSessionData Data;
        
        public override string Key => Id;

        public MarketsEnvelope()
        {
            Data = new MarketsSessionData();
        }
        
        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // as leaves Data null when given another data type.
            Data = sessionData as MarketsSessionData;
        }
    }

    public class MarketsSessionModel : ISessionModel
    {
        private MarketsSessionData _sessionData;

        public MarketsSessionModel()
        {
            _sessionData = new MarketsSessionData();
        }
            
        public void Load(ISessionData sessionData)
        {
            // The direct cast throws InvalidCastException for any other data type.
            _sessionData = (MarketsSessionData) sessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public void Reset()
        {
            // MarketModels built earlier still reference entries in the replaced data object.
            _sessionData = new MarketsSessionData();
        }

        public MarketSessionData GetMarket(int marketId)
        {
            return _sessionData.GetMarket(marketId);
        }
    }
}
