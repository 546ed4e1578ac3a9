using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// One market; its id is a Market enum name. It offers items_count rewards at a time and can
    /// be refreshed for a price, or for free once free_refresh_cooldown seconds have passed (0
    /// turns the free refresh off).
    /// </summary>
    [Serializable]
    public class MarketDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public int items_count;
        public int free_refresh_cooldown;
        public string refresh_price_id;
        public int refresh_price_amount;

        public string Id => id;
        public int DefId => def_id;

        public void Parse()
        {
        }
    }
}
