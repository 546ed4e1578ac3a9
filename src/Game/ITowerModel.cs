/*
 * Tower squad, max stage get and set, boss waves, a beaten check, and stage and chest rewards by
 * string id.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface ITowerModel
	{
		Squad Squad {
			get;
		}

		int GetMaxStage();

		void SetMaxStage(int stage);

		bool IsBossWave(int stage, int wave);

		bool IsCurrentStageBeaten();

		List<Reward> GetRewardsForStage(string stageId);

		List<Reward> GetChestRewardsForStage(string stageId);

		List<Reward> GetRewards();
	}
}
