/*
 * Player shard list, lookup and amount by int id, creation, and shard title text.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IShardModel
	{
		List<IShardDataReadOnly> PlayerShardsReadOnly { get; }

		ShardData GetShardById(int shardId);

		long GetShardAmount(int shardId);

		ShardData CreateNewShardData(int id, long amount);

		string GetShardTitle(IShardDataReadOnly shardData);
	}
}
