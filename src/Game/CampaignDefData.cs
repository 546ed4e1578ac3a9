using Shared.Utils;

namespace DalleMex.Game
{
	using SQLite4Unity3d;
	using System;
	using System.Collections.Generic;
	using FightCore;
	using CatsApplication;

	/// <summary>
	/// Campaign definition data of single campaign stage.
	/// </summary>
	[Serializable]
	[TableAttribute("Campaign")]
	public class CampaignDefData : EnemyDefData
	{
		/// <summary>
		/// Parsed rewards that can be obtained only once per campaign reset.
		/// </summary>
		private List<RewardWithChance> _oneTimePerResetRewards;

		#region DefData fields

		/// <summary>
		/// Rewards that can be obtained only once per campaign reset.
		/// </summary>
		public string one_time_per_reset_rewards = string.Empty;

		/// <summary>
		/// Types of rewards.
		/// </summary>
		public string one_time_per_reset_rewards_type = string.Empty;

		/// <summary>
		/// Reward amount.
		/// </summary>
		public string one_time_per_reset_rewards_amount = string.Empty;

		/// <summary>
		/// Reward levels.
		/// </summary>
		public string one_time_per_reset_rewards_level = string.Empty;

		/// <summary>
		/// Chance to get the reward.
		/// </summary>
		public string one_time_per_reset_rewards_chance = string.Empty;

		#endregion

		/// <summary>
		/// Class constructor.
		/// </summary>
		public CampaignDefData() { }

		/// <summary>
		/// Gets the one time per reset rewards.
		/// </summary>
		public List<RewardWithChance> OneTimePerResetRewards
		{
			get
			{
				if (_oneTimePerResetRewards == null)
				{
					ParseOneTimePerResetRewards();
				}
				return _oneTimePerResetRewards;
			}
		}

		/// <summary>
		/// Parses the one time per reset rewards.
		/// </summary>
		private void ParseOneTimePerResetRewards()
		{
			List<string> rewardsNames = new List<string>(one_time_per_reset_rewards.Split(','));
			List<string> rewardsTypes = new List<string>(one_time_per_reset_rewards_type.Split(','));
			List<string> rewardsAmounts = new List<string>(one_time_per_reset_rewards_amount.Split(','));
			List<string> rewardsLevels = new List<string>(one_time_per_reset_rewards_level.Split(','));
			List<int> rewardsChances = one_time_per_reset_rewards_chance.GetIntListFromCommaString();
			_oneTimePerResetRewards = new List<RewardWithChance>();
			for (int i = 0; i < rewardsNames.Count; i++)
			{
				if (i < rewardsTypes.Count && i < rewardsAmounts.Count && i < rewardsLevels.Count && i < rewardsChances.Count && !string.IsNullOrEmpty(rewardsNames[i]))
				{
					RewardType type = rewardsTypes[i].ToEnum<RewardType>();
					int typeId = RewardsModel.GetRewardDefId(type, rewardsNames[i]);
					if (typeId != 0)
					{
						Reward Reward = new Reward
						{
							RewardType = type,
							TypeId = typeId,
							Amount = int.Parse(rewardsAmounts[i]),
						};
						LevelRange levelRange = ParseLevelRange(rewardsLevels[i]);
						Reward.Level = levelRange.MinLevel;
						_oneTimePerResetRewards.Add(new RewardWithChance
						{
							Reward = Reward,
							Chance = rewardsChances[i],
							LevelRange = levelRange,
						});
					}
				}
			}
		}
	}
}
