/*
 * Reward icon lookup, and a definition id from a RewardType plus a string id.
 */
namespace DalleMex.Game
{
	public interface IRewardsModel
	{
		string GetRewardIcon(Reward reward);

		int GetRewardDefId(RewardType rewardType, string itemId);
	}
}
