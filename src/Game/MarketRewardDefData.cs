using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// One reward a market can offer: item_amount of the item_type reward item_id, bought up to
    /// buy_count times for price_amount of price_type price_id. It is drawn by weight for players
    /// from min_player_level to max_player_level (0 means no upper limit).
    /// </summary>
    [Serializable]
    public class MarketRewardDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string market_id;
        public string item_type;
        public string item_id;
        public long item_amount;
        public string price_type;
        public string price_id;
        public int price_amount;
        public int buy_count;
        public int weight;
        public int min_player_level;
        public int max_player_level;

        public string Id => id;
        public int DefId => def_id;

        public void Parse()
        {
        }
    }
}
