using System.Collections.Generic;

namespace DalleMex.Game
{
	/// <summary>
	/// Read-only campaign queries keyed by int stage numbers: rewards per stage, boss checks, reset
	/// timing, reset price and reward, stage bounds and loot limits.
	/// </summary>
	public interface ICampaignModel
	{
		int CurrentStage {
			get;
		}

		Squad Squad {
			get;
		}

		List<Reward> GetRewardsForStage(int stage);

		List<Reward> GetOneTimeRewardsForStage(int stage);

		List<Reward> GetRewards();

		double SecondsToFreeReset();

		Price GetDoubleResetPrice();

		bool CanAddReward();

		bool IsBossStage(int stage);

		bool IsBossWave(int stage, int wave);

		 Reward GetResetReward(bool isDouble);

		bool CanReset();

		int GetMaxStageId();

		bool IsMaxStageBoss();

		bool IsLootFull();
		
		List<Reward> GetPrevRewards();
	}
}
