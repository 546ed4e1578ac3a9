/*
 * Dungeon squad, remaining time, max stage get and set, boss waves, current element and
 * definition, and rewards per string stage id.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface IDungeonModel
	{
		Squad Squad {
			get;
		}

		int GetRemainingTime();

		int GetMaxStage();

		void SetMaxStage(int stage);

		bool IsBossWave(int stage, int wave);

		ElementType CurrentElement {
			get;
		}

		DungeonTimeDefData CurrentDungeonDefinition {
			get;
		}

		string CurrentElementString {
			get;
		}

		List<Reward> GetRewardsForStage(string stageId);

		List<Reward> GetRewards();
	}
}
