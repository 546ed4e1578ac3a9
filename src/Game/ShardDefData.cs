/*
 * Shard definitions as loaded from data. ShardDefData holds one shard's fields with empty-string
 * and zero defaults, and exposes id_shard as Id and def_id as DefId. ShardsDefData wraps the list
 * under the field Shards and exposes it as Data.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class ShardDefData : Definition, IDefItem
    {
        public string id_shard;
        public int def_id;
        public string type = string.Empty;
        public string element = string.Empty;
        public string profession = string.Empty;
        public int stars = 0;
        public int amount = 0;
        public string target_id = string.Empty;
        public string name = string.Empty;
        public string description = string.Empty;
        public string sprite = string.Empty;
        public string sell_price_type = string.Empty;
        public int sell_price_amount = 0;

        public void Parse()
        {
        }

        public string Id
        {
            get { return id_shard; }
        }

        public int DefId
        {
            get { return def_id; }
        }
    }

    /// <summary>
    /// A struct, so setting Data on a copy changes only that copy's Shards.
    /// </summary>
    [Serializable]
    public struct ShardsDefData : DefData<ShardDefData>
    {
        public List<ShardDefData> Shards;

        public List<ShardDefData> Data
        {
            get { return Shards; }
            set { Shards = value; }
        }
    }
}
