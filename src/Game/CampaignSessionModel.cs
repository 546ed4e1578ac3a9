namespace DalleMex.Game
{
	using System;
	using System.Collections.Generic;
	using CatsApplication;

	/// <summary>
	/// Campaign section gameplay session model class.
	/// </summary>
	public class CampaignSessionModel : ISessionModel
	{
		/// <summary>
		/// Campaign section gameplay session data.
		/// </summary>
		private CampaignSessionData _sessionData;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public CampaignSessionModel()
		{
			_sessionData = new CampaignSessionData();
		}

	    /// <summary>
	    /// Gets or sets the campaign rewards pool.
	    /// </summary>
	    public List<Reward> RewardsPool
	    {
		    get => _sessionData.RewardsPool;
		    set => _sessionData.RewardsPool = value;
	    }

	    /// <inheritdoc/>
		public void Load(ISessionData sessionData)
		{
			_sessionData = sessionData as CampaignSessionData;
		}

		/// <inheritdoc/>
		public ISessionData ExportData()
		{
			return _sessionData;
		}

		/// <summary>
		/// Set hero data to session.
		/// </summary>
		/// <param name="idInstance">Id of hero instance</param>
		/// <param name="squadPosition">Hero squad position.</param>
		/// <param name="playerId">Id of the player owning the hero.</param>
		public void AddHero(int idInstance, int squadPosition, int playerId)
		{
			if (_sessionData.Squad == null)
			{
				_sessionData.CreateSquad();
			}

			foreach(SquadSlotData s in _sessionData.Squad)
			{
				if(s.DefId == squadPosition)
				{
					s.HeroInstId = idInstance;
					s.HeroPlayerId = playerId;
					return;
				}
			}

			SquadSlotData squadSlotData = new SquadSlotData
			{
				DefId = squadPosition,
				HeroInstId = idInstance,
				HeroPlayerId = playerId
			};

			_sessionData.Squad.Add(squadSlotData);
		}

		/// <summary>
		/// Removes hero form session.
		/// </summary>
		/// <param name="squadPosition">Hero squad position.</param>
		public void RemoveHero(int squadPosition)
		{
			if (_sessionData.Squad == null)
			{
				_sessionData.CreateSquad();
			}

			foreach (SquadSlotData s in _sessionData.Squad)
			{
				if (s.DefId == squadPosition)
				{
					s.HeroInstId = 0;
					return;
				}
			}
		}

		/// <summary>
		/// Clears heroes in squad.
		/// </summary>
		public void ClearHeroes()
		{
			if (_sessionData.Squad == null)
			{
				_sessionData.CreateSquad();
			}
			for(int i = 0; i < _sessionData.Squad.Count; i++)
			{
				_sessionData.Squad[i].HeroInstId = 0;
			}
		}

		/// <summary>
		/// Returns session data.
		/// </summary>
		/// <returns>Session data.</returns>
		public CampaignSessionData GetData()
		{
			return _sessionData;
		}

		/// <summary>
		/// Reset campaign session data.
		/// </summary>
		public void Reset()
		{
			_sessionData = new CampaignSessionData();
		}

		/// <summary>
		/// Returns stage where player was.
		/// </summary>
		/// <returns>Current stage.</returns>
		public int GetStageId()
		{
			return _sessionData.Stage;
		}

	    /// <summary>
	    /// Gets the maximum stage id.
	    /// </summary>
	    /// <returns>Max stage id.</returns>
	    public int GetMaxStageId()
		{
			return _sessionData.MaxStage;
		}

		/// <summary>
		/// Gets the campaign max in current campaign reset.
		/// </summary>
		/// <returns>Max stage id in one campaign reset.</returns>
		public int GetMaxStageIdThisReset()
		{
			return _sessionData.MaxStagePerReset;
		}

		/// <summary>
		/// Stage where player is now.
		/// </summary>
		/// <param name="stageId">Stage id to set.</param>
		public void SetStageId(int stageId)
		{
			_sessionData.Stage = stageId;

			if (stageId > _sessionData.MaxStage)
			{
				_sessionData.MaxStage = stageId;
			}

			if (stageId > _sessionData.MaxStagePerReset)
			{
				_sessionData.MaxStagePerReset = stageId;
			}
		}

		/// <summary>
		/// Stage where player is after reset campaign.
		/// </summary>
		/// <param name="stageId">Stage id to set.</param>
		public void ResetCampaign(int stageId)
		{
			_sessionData.Stage = stageId;
			_sessionData.MaxStagePerReset = 1;
		}

		/// <summary>
		/// Gets id of assets to be loaded.
		/// </summary>
		/// <returns>Always null.</returns>
		public List<string> GetAssetsToPreload()
		{
			return null;
		}

	    /// <summary>
	    /// Adds the rewards.
	    /// </summary>
	    /// <param name="rewards">Rewards to add.</param>
	    public void AddRewards(List<Reward> rewards)
	    {
		    RewardsDictionary rewardsDictionary = new RewardsDictionary();
		    rewardsDictionary.AddRewards(_sessionData.Loot);
		    rewardsDictionary.AddRewards(rewards);
		    _sessionData.Loot = rewardsDictionary.ToList();
		}

	    /// <summary>
	    /// Gets the rewards.
	    /// </summary>
	    public List<Reward> GetRewards()
	    {
		    return _sessionData.Loot;
	    }

	    /// <summary>
	    /// Clears the currently loaded rewards.
	    /// </summary>
	    public void ClearRewards()
	    {
		    _sessionData.Loot.Clear();
	    }

		/// <summary>
		/// Gets the rewards for the last stage.
		/// </summary>
		/// <returns>Rewards to be received.</returns>
		public List<Reward> GetPrevRewards()
		{
			return _sessionData.PrevRewards;
		}

		/// <summary>
	    /// Saves previous rewards.
	    /// </summary>
	    /// <param name="rewards">Rewards to save.</param>
	    public void AddPrevRewards(List<Reward> rewards)
		{
			RewardsDictionary rewardsDictionary = new RewardsDictionary();
			rewardsDictionary.AddRewards(rewards);
			_sessionData.PrevRewards = rewardsDictionary.ToList();
		}

		/// <summary>
	    /// Clears the previous rewards.
	    /// </summary>
	    public void ClearPrevRewards()
		{
			_sessionData.PrevRewards.Clear();
		}

		/// <summary>
	    /// Saves the last campaign reset time.
	    /// </summary>
	    /// <param name="time">Time to save.</param>
	    public void SaveLastResetTime(DateTime? time)
	    {
		    _sessionData.LastResetAt = time;
	    }

	    /// <summary>
	    /// Gets the last campaign reset time.
	    /// </summary>
	    /// <returns>Last campaign reset time.</returns>
	    public DateTime? GetLastResetTime()
	    {
		    return _sessionData.LastResetAt;
	    }

		/// <summary>
		/// Gets the date and time that the campaign loot started filling up.
		/// </summary>
		/// <returns>Date and time of filling start</returns>
		public DateTime? GetFillStartedTime()
		{
			return _sessionData.FillStartedAt;
		}

		/// <summary>
		/// Sets the date and time that the campaign loot started filling up.
		/// </summary>
		/// <param name="time">Date and time of filling start.</param>
		public void SetFillStartedTime(DateTime? time)
		{
			_sessionData.FillStartedAt = time;
		}
	}	
}
