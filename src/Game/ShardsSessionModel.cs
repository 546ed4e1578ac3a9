/*
 * Owns the shard inventory list for "shard_storage" and the lookups on it. Entries are found by
 * linear search on DefId. GetShardSessionData can create a missing entry, AddAmount creates one
 * whenever the id is missing, and GetShardAmount only reads. Load swaps in loaded data, ExportData
 * and GetData return the live object, and Reset empties the list in place.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
    public class ShardsSessionModel : ISessionModel
    {
        private ShardsSessionData _sessionData;

        public ShardsSessionModel()
        {
            _sessionData = new ShardsSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = (ShardsSessionData) sessionData;
        }

        /// <summary>
        /// With withCreate false an unknown id returns null; with true it appends an entry with
        /// Amount 0 and returns that entry.
        /// </summary>
        public ShardSessionData GetShardSessionData(int shardId, bool withCreate = false)
        {
            foreach (var shard in _sessionData.Shards)
            {
                if (shard.DefId == shardId)
                {
                    return shard;
                }
            }

            ShardSessionData shardData = null;

            if (withCreate)
            {
                shardData = CreateItemDBData(shardId);
            }

            return shardData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public long GetShardAmount(int shardId)
        {
            foreach (ShardSessionData shardData in _sessionData.Shards)
            {
                if (shardData.DefId == shardId)
                {
                    return shardData.Amount;
                }
            }

            return 0;
        }

        private ShardSessionData CreateItemDBData(int shardId)
        {
            ShardSessionData shardData = new ShardSessionData()
            {
                DefId = shardId
            };

            _sessionData.Shards.Add(shardData);
            return shardData;
        }

        /// <summary>
        /// Example: adding 5 and then -3 leaves 2, while -10 on 2 is rejected and the amount stays
        /// 2; an unknown id gets a zero entry first, so that entry remains even when a negative
        /// amount is rejected.
        /// </summary>
        public void AddAmount(int shardId, long amount)
        {
            int shardIndex = -1;

            for (int i = 0; i < _sessionData.Shards.Count; i++)
            {
                ShardSessionData shard = _sessionData.Shards[i];
                if (shard.DefId == shardId)
                {
                    shardIndex = i;
                    break;
                }
            }

            if (shardIndex == -1)
            {
                CreateItemDBData(shardId);
                // The new entry is appended at the end, so its index is Count - 1.
                shardIndex = _sessionData.Shards.Count - 1;
            }

            if (amount < 0 && -amount > _sessionData.Shards[shardIndex].Amount)
            {
                return;
            }

            ShardSessionData shardData = _sessionData.Shards[shardIndex];
            shardData.Amount += amount;
            // ShardSessionData is a class, so this writes back the same reference; the += has
            // already changed the stored entry.
            _sessionData.Shards[shardIndex] = shardData;
        }

        public struct OnShardChangedEvent : IEvent
        {
            public string ShardId;
        }

        public ShardsSessionData GetData()
        {
            return _sessionData;
        }

        /// <summary>
        /// Clears the current list instead of replacing it, so a list already handed out through
        /// ExportData or GetData is emptied too.
        /// </summary>
        public void Reset()
        {
            _sessionData.Shards.Clear();
        }
    }
}
