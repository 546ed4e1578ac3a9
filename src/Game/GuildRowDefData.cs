/*
 * Two definition row types: guild settings rows with creation, donation and quest-refresh prices,
 * and guild emblem rows naming a type and an asset.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class GuildRowDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string create_price;
        public int create_price_amount;
        public int donation_price;
        public int donation_10_price;
        public int refresh_quests_price;

        public string Id => id;
        public int DefId => def_id;
        public void Parse(){}
    }
}


namespace DalleMex.Game
{
    [Serializable]
    public class GuildEmblemDefData : Definition, IDefItem
    {
        public int id;
        public string def_id;
        public string type;
        public string asset;

        /// <summary>
        /// Emblem keys are reversed compared with the other rows: the string def_id is the Id and
        /// the int id is the DefId.
        /// </summary>
        public string Id => def_id;
        public int DefId => id;
        public void Parse(){}
    }
}
