using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Table wrapper. Data is an alias for the MarketRewards list.
    /// </summary>
    [Serializable]
    public struct MarketRewardsDefData : DefData<MarketRewardDefData>
    {
        public List<MarketRewardDefData> MarketRewards;

        public List<MarketRewardDefData> Data
        {
            get { return MarketRewards; }
            set { MarketRewards = value; }
        }
    }
}
