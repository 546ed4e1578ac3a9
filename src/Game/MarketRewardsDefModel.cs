using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class MarketRewardsDefModel : DefModel<MarketRewardsDefData, MarketRewardDefData>
    {
        /// <summary>
        /// The rewards of one market, in table order; an empty list when none match or the table
        /// is absent.
        /// </summary>
        public List<MarketRewardDefData> GetMarketRewardsDefinition(string marketId)
        {
            List<MarketRewardDefData> rewards = new List<MarketRewardDefData>();

            if (_table.MarketRewards != null)
            {
                foreach (MarketRewardDefData marketRewardDefData in _table.MarketRewards)
                {
                    if (marketRewardDefData.market_id == marketId)
                    {
                        rewards.Add(marketRewardDefData);
                    }
                }
            }

            return rewards;
        }
    }
}
