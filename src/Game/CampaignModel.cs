using Shared.Utils;

namespace DalleMex.Game
{
	using System;
	using System.Collections.Generic;
	using DalleMex.CatsApplication;
	using DalleMex.FightCore;

	/// <summary>
	/// Handles campaign specific stuff
	/// </summary>
	public partial class CampaignModel : GameModel, ICampaignModel
    {
		/// <summary>
		/// Currency that is used to reset campaign.
		/// </summary>
		private const GameCurrency ResetCurrency = GameCurrency.RawPrestige;

		/// <summary>
		/// Started campaign model gameplay session model.
		/// </summary>
		private readonly CampaignSessionModel _campaignSessionModel;

		/// <summary>
		/// Game's hero model.
		/// </summary>
		private readonly HeroModel _heroModel;

		/// <summary>
		/// Campaign model def model.
		/// </summary>
		private readonly CampaignDefModel _campaignDefModel;

		/// <summary>
		/// As reference for randomization of campaign stuff.
		/// </summary>
		private RandomGeneratorModel _randomGeneratorModel;

		/// <summary>
		/// How long if the gameplay session is old the player should wait for free campaign reset.
		/// </summary>
		private int _timeToFreeReset;

	    /// <summary>
	    /// Class constructor. Creates Campaign model with prepared squad.
	    /// </summary>
	    /// <param name="gameContext">Game context.</param>
	    public CampaignModel(GameContext gameContext) : base(gameContext)
	    {
		    Squad = new Squad(gameContext.DefinitionsModel.CampaignDefModel.GetSquadDefinition());
		    _heroModel = gameContext.HeroModel;
		    _campaignDefModel = gameContext.DefinitionsModel.CampaignDefModel;

            _progressModelEnvelope = new CampaignEnvelope();

            gameContext.RegisterEnvelope("campaign", typeof(CampaignEnvelope));

            _campaignSessionModel = new CampaignSessionModel();
		    gameContext.RegisterSessionModel("campaign", _campaignSessionModel);
	    }

	    /// <summary>
	    /// Gets or sets current player's campaign stage.
	    /// </summary>
	    public int CurrentStage { get; set; }

	    /// <summary>
	    /// Gets the squad field.
	    /// </summary>
	    public Squad Squad { get; }

	    /// <summary>
		/// Called when game is started.
		/// </summary>
		public override void Start()
		{
			base.Start();
			_randomGeneratorModel = new RandomGeneratorModel(_gameContext.SeedModel, SeedType.Campaign, 0);
		}

	    /// <inheritdoc cref="GameModel"/>
	    public override void LoadSessionData()
	    {
		    CurrentStage = _campaignSessionModel.GetStageId();

		    _timeToFreeReset = _gameContext.DefinitionsModel.ConstantDefModel.Constants.campaign_reset_cooldown;

			List<SquadSlotData> squad = _campaignSessionModel.GetData().Squad;
		    Squad.Clear();
		    for (int i = 0; i < squad.Count; i++)
		    {
			    SquadSlotData s = squad[i];
			    if (s != null && s.HeroInstId != 0)
			    {
				    IHeroDataReadOnly hero = _heroModel.GetHero(s.HeroInstId, true);
				    Squad.Add(hero, s.DefId);
			    }
		    }

			EventAggregator.Trigger(new OnApplySquadEvent());
		}

	    /// <summary>
	    /// Applies the squad data.
	    /// </summary>
	    /// <param name="squadSlotsData">Squad slots data.</param>
	    public void ApplySquad(SquadSlotData[] squadSlotsData)
	    {
		    foreach(SquadSlot s in Squad.SquadSlots)
		    {
			    if (s.HeroData != null)
			    {
				    _heroModel.OnHeroRemovedFromSquad(s.HeroData.InstId, Loop.Campaign);
			    }
		    }

		    Squad.Clear();
		    _campaignSessionModel.ClearHeroes();
		    for (int i = 0; i < squadSlotsData.Length; i++)
		    {
			    SquadSlotData inst = squadSlotsData[i];
				if (inst == null || inst.HeroInstId == 0) continue;
				IHeroDataReadOnly heroData = _heroModel.GetHero(inst.HeroInstId, true);
				Squad.Add(heroData, inst.DefId);
			    _campaignSessionModel.AddHero(inst.HeroInstId, inst.DefId, _gameContext.PlayerModelReadOnly.GetPlayerId());
				_heroModel.OnHeroAddedToSquad(inst.HeroInstId, Loop.Campaign);
			}

		    EventAggregator.Trigger(new OnApplySquadEvent());
		}

	    /// <summary>
		/// Set current stage and save to session model.
		/// </summary>
		/// <param name="stageId">Stage id to be set.</param>
		public void SetStage(int stageId)
	    {
		    if (stageId < 1)
			{
				stageId = 1;
			}
		    if (stageId >= _campaignDefModel.GetStageCount())
		    {
			    stageId = _campaignDefModel.GetStageCount() - 1;
		    }
			CurrentStage = stageId;
		    _campaignSessionModel.SetStageId(stageId);
	    }

	    /// <summary>
		/// Check if current max stage is boss
		/// </summary>
		public bool IsMaxStageBoss()
		{
			int maxStageId = GetMaxStageId();
			int maxStageIdPerReset = GetMaxStageIdThisReset();
			if (maxStageId != maxStageIdPerReset)
			{
				return false;
			}
			return maxStageId % 10 == 0;
		}

		/// <summary>
		/// Is loot progress bar full?
		/// </summary>
		public bool IsLootFull()
		{
			bool canAddReward = CanAddReward();
			if (!canAddReward)
			{
				List<Reward> rewards = GetRewards();
				if (rewards.Count > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets actual stage to boss stage.
		/// </summary>
		public void StartBossStage()
		{
			int maxStageId = GetMaxStageId();
			if (IsMaxStageBoss())
			{
				SetStage(maxStageId);
				EventAggregator.Trigger(new BossStageActivatedEvent());
			}
			else
			{
				Log.Warning("CampaignModel.StartBossStage player has reached max stage: " + maxStageId + " and can't go to boss now");
			}
		}

		/// <summary>
		/// Increment current stage. Use the method after win.
		/// </summary>
		public void OnStageWon()
		{
			SetStage(CurrentStage + 1);
			if (IsBossStage(CurrentStage) && IsMaxStageBoss() && CurrentStage == GetMaxStageIdThisReset())
			{
				SetStage(CurrentStage - 1);
			}
		}

		/// <summary>
		/// Decrement current stage. Use the method after lose.
		/// </summary>
		public void OnStageLost()
		{
			SetStage(CurrentStage - 1);
		}

		/// <summary>
		/// Resets campaign to first stage.
		/// </summary>
		/// <param name="withResetCooldown">Should we reset with cooldown?</param>
		public void ResetCampaign(bool withResetCooldown)
		{
			if (withResetCooldown)
			{
				_campaignSessionModel.SaveLastResetTime(_gameContext.BackendTime.GetTime());
			}
			SetStage(1);
			_campaignSessionModel.ResetCampaign(1);
		}

		/// <summary>
		/// How long has to player wait for free reset?
		/// </summary>
		/// <returns>Time remaining in seconds.</returns>
		public double SecondsToFreeReset()
		{
			if (!_campaignSessionModel.GetLastResetTime().HasValue)
			{
				 return 0d;
			}
			double time = TimeUtils.SecondsElapsed(_gameContext.BackendTime.GetTime(), _campaignSessionModel.GetLastResetTime().Value);
			if (time >= _timeToFreeReset)
			{
				return 0d;
			}
			return _timeToFreeReset - time;
		}

		/// <summary>
		/// Returns price for resetting campaign twice as much.
		/// </summary>
		public Price GetDoubleResetPrice()
		{
			Constants constants = _gameContext.DefinitionsModel.ConstantDefModel.Constants;
			int priceDefinitionId = _gameContext.PriceModel.GetPriceDefId(constants.reset_campaign_price_type.ToEnum<PriceType>(), constants.reset_campaign_price_id);
			return new Price
			{
				Amount = constants.reset_campaign_price_amount,
				Type = constants.reset_campaign_price_type.ToEnum<PriceType>(),
				Id = priceDefinitionId
			};
		}

		/// <summary>
		/// Resets all campaign model stuff.
		/// </summary>
		public void Reset()
		{
			_campaignSessionModel.Reset();
		}

		/// <summary>
		/// Gets reward to be recieved in campaign.
		/// </summary>
		/// <returns>Rewards to be received.</returns>
		public List<Reward> GetRewards()
		{
			return _campaignSessionModel.GetRewards();
		}		

	    /// <summary>
		/// Saves rewards into session model.
		/// </summary>
		public void AddRewards(List<Reward> rewards)
		{
			if (!_campaignSessionModel.GetFillStartedTime().HasValue || GetRewards().Count == 0)
			{
				SetFillStartedTime(_gameContext.BackendTime.GetTime());
			}
			foreach(Reward r in rewards)
			{
				SaveLogEvent(new LootRewardAddedEventLog
				{
					Amount = r.Amount,
					Level = r.Level > 0 ? r.Level : 1,
					Type = r.Type,
					TypeId = r.TypeId
				});
			}
			_campaignSessionModel.AddRewards(rewards);
		}

		/// <summary>
	    /// Clears the rewards form the campaign.
	    /// </summary>
	    public void ClearRewards()
	    {
		    _campaignSessionModel.ClearRewards();
	    }

		/// <summary>
		/// Gets the rewards for the last stage visited.
		/// </summary>
		/// <returns>Rewards to be received.</returns>
		public List<Reward> GetPrevRewards()
		{
			return _campaignSessionModel.GetPrevRewards();
		}

		/// <summary>
	    /// Saves previous rewards.
	    /// </summary>
	    /// <param name="rewards">Rewards to save.</param>
	    public void AddPrevRewards(List<Reward> rewards)
		{
			_campaignSessionModel.AddPrevRewards(rewards);
		}

		/// <summary>
	    /// Clears the previous rewards.
	    /// </summary>
	    public void ClearPrevRewards()
		{
			_campaignSessionModel.ClearPrevRewards();
		}

		/// <summary>
	    /// Gets the rewards prepared in the session's rewards pool.
	    /// </summary>
	    /// <param name="stage">The stage to prepare for.</param>
	    /// <returns>The rewards for the given stage.</returns>
	    public List<Reward> GetRewardsForStage(int stage)
	    {
		    return _campaignSessionModel.RewardsPool;
	    }	    

	    /// <summary>
	    /// Prepares the rewards for stage.
	    /// </summary>
	    /// <param name="stage">The stage to prepare for.</param>
	    public void PrepareRewardsForStage(int stage)
	    {
		    List<Reward> rewardsPool = _campaignSessionModel.RewardsPool;
			rewardsPool.Clear();
		    CampaignDefData campaignDefData = _campaignDefModel.GetDefinition(stage.ToString(), false);
		    if (campaignDefData != null)
		    {
			    if (campaignDefData.currency_1_amount > 0)
			    {
				    rewardsPool.Add(new Reward
				    {
					    RewardType = RewardType.Currencies,
					    TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, campaignDefData.currency_1),
					    Amount = campaignDefData.currency_1_amount,
					    Level = 1
				    });
			    }

			    if (campaignDefData.currency_2_amount > 0)
			    {
				    rewardsPool.Add(new Reward
				    {
					    RewardType = RewardType.Currencies,
					    TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, campaignDefData.currency_2),
					    Amount = campaignDefData.currency_2_amount,
					    Level = 1
				    });
			    }

			    if (campaignDefData.currency_3_amount > 0)
			    {
				    rewardsPool.Add(new Reward
					{
						RewardType = RewardType.Currencies,
					    TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, campaignDefData.currency_3),
					    Amount = campaignDefData.currency_3_amount,
					    Level = 1
				    });
			    }

			    if (campaignDefData.currency_4_amount > 0)
			    {
				    rewardsPool.Add(new Reward
					{
						RewardType = RewardType.Currencies,
					    TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, campaignDefData.currency_4),
					    Amount = campaignDefData.currency_4_amount,
					    Level = 1
				    });
			    }

			    List<RewardWithWeight> rewards = campaignDefData.Rewards;
			    if (rewards.Count > 0 && _randomGeneratorModel.GetRandomChance(campaignDefData.chance_for_rewards))
			    {
				    List<int> weights = new List<int>();
				    foreach (RewardWithWeight reward in rewards)
				    {
					    weights.Add(reward.Weight);
				    }

				    int randomIndex = _randomGeneratorModel.RandomIndexByWeights(weights);
				    RewardWithWeight randomReward = rewards[randomIndex];
					Reward generateRandomReward = _gameContext.RewardsModel.GenerateRandomReward(_randomGeneratorModel, randomReward.Reward, randomReward.LevelRange);
					rewardsPool.Add(generateRandomReward);
			    }

			    foreach (Reward reward in rewardsPool)
				{
					SaveLogEvent(new LootRewardPreparedEventLog
					{
						Amount = reward.Amount,
						Level = reward.Level > 0 ? reward.Level : 1,
						Type = reward.Type,
						TypeId = reward.TypeId
					});
				}
		    }
	    }

	    /// <summary>
	    /// Gets the rewards for the stage that can be obtained only once in account lifetime.
	    /// </summary>
	    /// <param name="stage">The stage to prepare for.</param>
	    /// <returns>The one time rewards for the given stage.</returns>
	    private List<Reward> GetOneTimeRewards(int stage)
	    {
		    List<Reward> rewards = new List<Reward>();
		    CampaignDefData campaignDefData = _campaignDefModel.GetDefinition(stage.ToString(), false);
		    if (campaignDefData != null)
		    {
			    List<RewardWithLevelRange> rewardsWithLevelRange = campaignDefData.OneTimeRewards;
			    foreach (RewardWithLevelRange reward in rewardsWithLevelRange)
			    {
				    Reward generateRandomReward = _gameContext.RewardsModel.GenerateRandomReward(_randomGeneratorModel, reward.Reward, reward.LevelRange);
				    rewards.Add(generateRandomReward);
			    }
		    }

		    return rewards;
		}

	    /// <summary>
	    /// Gets the rewards for the stage that can be obtained only once per campaign reset.
	    /// </summary>
	    /// <param name="stage">The stage to prepare for.</param>
	    /// <returns>The one time rewards per campaign reset for the given stage.</returns>
	    private List<Reward> GetOneTimePerResetRewards(int stage)
	    {
		    List<Reward> rewards = new List<Reward>();
		    CampaignDefData campaignDefData = _campaignDefModel.GetDefinition(stage.ToString(), false);
		    if (campaignDefData != null)
		    {
			    List<RewardWithChance> oneTimeRewards = campaignDefData.OneTimePerResetRewards;
			    foreach (RewardWithChance reward in oneTimeRewards)
			    {
				    if (_randomGeneratorModel.GetRandomChance(reward.Chance))
				    {
					    Reward generateRandomReward = _gameContext.RewardsModel.GenerateRandomReward(_randomGeneratorModel, reward.Reward, reward.LevelRange);
					    rewards.Add(generateRandomReward);
				    }
			    }
		    }

		    return rewards;
		}

	    /// <summary>
	    /// Gets the one time rewards for stage.
	    /// </summary>
	    /// <param name="stage">The stage.</param>
	    public List<Reward> GetOneTimeRewardsForStage(int stage)
	    {
		    List<Reward> rewards = new List<Reward>();
		    if (stage >= GetMaxStageId())
		    {
			    rewards.AddRange(GetOneTimeRewards(stage));
		    }
		    else if (stage >= GetMaxStageIdThisReset())
		    {
			    rewards.AddRange(GetOneTimePerResetRewards(stage));
		    }

		    return rewards;
	    }

	    /// <summary>
	    /// Determines if the hero with instance id is present in campaign squad.
	    /// </summary>
	    /// <param name="heroInstId">The hero inst identifier.</param>
	    /// <returns>True if is present otherwise false.</returns>
	    public bool IsHeroInSquad(int heroInstId)
		{
			List<SquadSlotData> squadSlotsDatas = _campaignSessionModel.GetData().Squad;
			for (int i = 0; i < squadSlotsDatas.Count; i++)
			{
				SquadSlotData data = squadSlotsDatas[i];
				if (data.HeroInstId == heroInstId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Is loot progress bar cooldown over?
		/// </summary>
		public bool CanAddReward()
		{
			int cooldown = _gameContext.DefinitionsModel.ConstantDefModel.Constants.campaign_loot_cooldown;
			DateTime? fillStartedAt = _campaignSessionModel.GetFillStartedTime();
			if (!fillStartedAt.HasValue)
			{
				return true;
			}
			double time = TimeUtils.SecondsElapsed(_gameContext.BackendTime.GetTime(), fillStartedAt.Value);
			if (time <= cooldown)
			{
				return true;
			}
			return false;
		}

		/// <summary>
	    /// Determines whether specific campaign stage is boss stage.
	    /// </summary>
	    /// <param name="stage">The stage to check for.</param>
	    /// <returns><c>true</c> if the stage is boss stage, <c>false</c> otherwise.</returns>
	    public bool IsBossStage(int stage)
		{
			if (stage == 0)
			{
				stage = 1;
			}
			CampaignDefData campaignData = _gameContext.DefinitionsModel.CampaignDefModel.GetDefinition(stage.ToString(), false);
			return campaignData?.enemies != null && campaignData.enemies.Contains("Boss");
		}

		/// <summary>
		/// Determines whether specific campaign stage is boss stage and specific wave is boss wave.
		/// </summary>
		/// <param name="stage">Checked stage.</param>
		/// <param name="wave">Checked wave.</param>
		/// <returns><c>true</c> when the stage and the wave is a boss stage and a boss wave, <c>false</c> otherwise.</returns>
		public bool IsBossWave(int stage, int wave)
		{
			if(IsBossStage(stage))
			{
				CampaignDefData campaignData = _gameContext.DefinitionsModel.CampaignDefModel.GetDefinition(stage.ToString(), false);
				var resultWaves = campaignData.enemies.GetArrayFromCommaString();
				if (resultWaves[wave].Contains("Boss"))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets current reset reward.
		/// </summary>
		/// <param name="isDouble">Is Double bonus active?</param>
		/// <returns>Reward for the campaign reset.</returns>
		public Reward GetResetReward(bool isDouble)
		{
			long currencyReset = _gameContext.CurrencyModel.GetCurrencyAmount(ResetCurrency);
			float rawPrestigeCoef = _gameContext.DefinitionsModel.ConstantDefModel.Constants.raw_prestige_to_prestige_coef;
			long finalAmountRounded = (long)Math.Ceiling(currencyReset * rawPrestigeCoef);
			finalAmountRounded = isDouble ? finalAmountRounded * 2 : finalAmountRounded;
			return new Reward
			{
				Type = RewardType.Currencies.ToString(),
				TypeId = 4,
				Amount = finalAmountRounded
			};
		}

		/// <summary>
		/// Save fill Rewards start time
		/// </summary>
		public void SetFillStartedTime(DateTime? time)
		{
			_campaignSessionModel.SetFillStartedTime(time);
		}

		/// <summary>
		/// Can campaign reset?
		/// </summary>
		/// <returns>True or false can reset?</returns>
		public bool CanReset()
		{
			return _gameContext.CurrencyModelReadOnly.GetCurrencyAmount(ResetCurrency) > 0;
		}

		/// <summary>
		/// Gets campaign max stage id.
		/// </summary>
		/// <returns>Max stage id.</returns>
		public int GetMaxStageId()
		{
			return _campaignSessionModel.GetMaxStageId();
		}

		/// <summary>
		/// Gets the campaign max in current campaign reset.
		/// </summary>
		/// <returns>Max stage id.</returns>
		public int GetMaxStageIdThisReset()
		{
			return _campaignSessionModel.GetMaxStageIdThisReset();
		}

	    /// <summary>
	    /// Saves the last campaign reset time.
	    /// </summary>
	    /// <param name="time">Time to save.</param>
	    public void SaveLastResetTime(DateTime? time)
	    {
		    _campaignSessionModel.SaveLastResetTime(time);
	    }		
	}	
}
