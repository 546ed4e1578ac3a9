/*
 * Read-only shard view: amount, empty check, string and int ids, target, display strings, stars,
 * summon amount, type and name, plus sell rewards computed with a passed-in rewards model.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IShardDataReadOnly
	{
		long GetAmount();

		bool IsEmpty();

		string DefId {
			get;
		}
		
		int def_id { get; }

		string TargetId {
			get;
		}

		string Sprite {
			get;
		}

		string Description {
			get;
		}

		string Element {
			get;
		}

		string Profession {
			get;
		}

		int Stars {
			get;
		}

		long SummonAmount {
			get;
		}

		ShardType ShardType {
			get;
		}

		string Name {
			get;
		}

		List<Reward> GetSellRewards(IRewardsModel gameContextRewardsModelReadOnly);
	}
}
