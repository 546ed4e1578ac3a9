/*
 * Saved form of the shard inventory under the key "shard_storage": ShardsEnvelope carries
 * ShardsSessionData, a list of ShardSessionData entries that each pair a shard def id with a long
 * amount.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class ShardSessionData
    {
        /// <summary>
        /// Matched against shard def ids by ShardsSessionModel's linear searches.
        /// </summary>
        public int DefId;
        public long Amount;
    }

    [Serializable]
    public class ShardsSessionData : ISessionData
    {
        public List<ShardSessionData> Shards;

        public ShardsSessionData()
        {
            Shards = new List<ShardSessionData>();
        }
    }
        
    [Serializable]
    public class ShardsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "shard_storage";
        public ShardsSessionData Data;

        public ShardsEnvelope()
        {
            Data = new ShardsSessionData();
        }

        public override string Key
        {
            get { return Id; }
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // A direct cast, so data of another type throws InvalidCastException instead of
            // storing null as the seed and sent-request envelopes do.
            Data = (ShardsSessionData) sessionData;
        }
    }
}
