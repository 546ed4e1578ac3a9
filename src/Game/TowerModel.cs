/*
 * Runs the tower mode. It keeps the Squad used for tower fights, mirrors that squad into a
 * TowerSessionModel registered under "tower", tracks the highest stage, and builds stage and chest
 * rewards from TowerDefModel rows. The constructor wires up definitions, the envelope and the
 * session model. Start then creates the seeded random generator that reward generation draws from,
 * and LoadSessionData rebuilds Squad from the saved slots. ApplySquad is the write path that keeps
 * Squad, the session slots and HeroModel's squad membership in step, while IsHeroInSquad answers
 * from the session slots.
 */
using Shared;
using DalleMex.Common;
using DalleMex.FightCore;
using System.Collections.Generic;

namespace DalleMex.Game
{
    public class TowerModel : GameModel, ITowerModel
    {
        /// <summary>
        /// The slot layout comes from the tower squad definition. LoadSessionData and ApplySquad
        /// fill in the heroes.
        /// </summary>
        public Squad Squad { get; }

        private readonly TowerSessionModel _towerSessionModel;
        private readonly HeroModel _heroModel;
        private readonly TowerDefModel _towerDefModel;
        /// <summary>
        /// This field is not readonly because Start creates it, not the constructor. Reward
        /// generation that rolls dice therefore needs Start to have run first.
        /// </summary>
        private RandomGeneratorModel _randomGeneratorModel;

        public TowerModel(GameContext gameContext) : base(gameContext)
        {
            _towerDefModel = gameContext.DefinitionsModel.TowerDefModel;
            Squad = new Squad(_towerDefModel.GetSquadDefinition());
            _progressModelEnvelope = new TowerEnvelope();

            gameContext.RegisterEnvelope("tower", typeof(TowerEnvelope));

            _heroModel = gameContext.HeroModel;

            _towerSessionModel = new TowerSessionModel();
            gameContext.RegisterSessionModel("tower", _towerSessionModel);
        }

        public override void Start()
        {
            base.Start();
            _randomGeneratorModel = new RandomGeneratorModel(_gameContext.SeedModel, SeedType.Tower);
        }

        /// <summary>
        /// Rebuilds Squad from the saved slot list. Null slots and slots with HeroInstId 0 count as
        /// empty and are skipped. A saved list of hero 12, 0, hero 40 therefore adds two heroes,
        /// each passed along with its slot DefId.
        /// </summary>
        public override void LoadSessionData()
        {
            List<SquadSlotData> towerSquadSlots = _towerSessionModel.GetData().SquadSlots;

            Squad.Clear();
            for(int i = 0; i < towerSquadSlots.Count; i++)
            {
                SquadSlotData squadSlotData = towerSquadSlots[i];
                if (squadSlotData == null)
                {
                    continue;
                }
                if (squadSlotData.HeroInstId == 0)
                {
                    continue;
                }

                IHeroDataReadOnly hero = _heroModel.GetHero(squadSlotData.HeroInstId);
                Squad.Add(hero, squadSlotData.DefId);
            }
        }

        /// <summary>
        /// Replaces the tower squad with squadSlotsData, and the order of steps matters. First
        /// HeroModel is told about each removal while Squad still holds the old heroes. Then Squad
        /// and the session heroes are cleared. Only then are the new slots added, each recorded in
        /// the session under the current player id and reported to HeroModel as added.
        /// </summary>
        public void ApplySquad(SquadSlotData[] squadSlotsData)
        {
            foreach (SquadSlot squadSlot in Squad.SquadSlots)
            {
                if (squadSlot.HeroData != null)
                {
                    _heroModel.OnHeroRemovedFromSquad(squadSlot.HeroData.InstId, Loop.Tower);
                }
            }

            Squad.Clear();
            _towerSessionModel.ClearHeroes();

            for (int i = 0; i < squadSlotsData.Length; i++)
            {
                SquadSlotData squadSlotData = squadSlotsData[i];
                // Null entries and HeroInstId 0 mark empty slots. They are skipped without
                // touching the session or HeroModel.
                if (squadSlotData == null)
                {
                    continue;
                }
                if (squadSlotData.HeroInstId == 0)
                {
                    continue;
                }

                IHeroDataReadOnly hero = _heroModel.GetHero(squadSlotData.HeroInstId);
                Squad.Add(hero, squadSlotData.DefId);

                _towerSessionModel.AddHero(squadSlotData.HeroInstId, squadSlotData.DefId, _gameContext.PlayerModel.GetPlayerId());
                _heroModel.OnHeroAddedToSquad(squadSlotData.HeroInstId, Loop.Tower);
            }
        }

        /// <summary>
        /// Clamps stageId into the range 1 to stage count minus 1 before saving it. With 10 stages,
        /// -3 becomes 1, 12 becomes 9 and 5 stays 5.
        /// </summary>
        public void SetMaxStage(int stageId)
        {
            if (stageId < 1)
            {
                stageId = 1;
            }

            if (stageId >= _towerDefModel.GetStageCount())
            {
                stageId = _towerDefModel.GetStageCount() - 1;
            }

            _towerSessionModel.SetMaxStage(stageId);
        }

        public int GetMaxStage()
        {
            return _towerSessionModel.GetMaxStage();
        }

        /// <summary>
        /// Reads the beaten flag straight from session data. It takes no stage argument.
        /// </summary>
        public bool IsCurrentStageBeaten()
        {
            return _towerSessionModel.GetData().IsStageBeaten;
        }

        /// <summary>
        /// GetRewards, AddRewards and ClearRewards only forward to the session model.
        /// </summary>
        public List<Reward> GetRewards()
        {
            return _towerSessionModel.GetRewards();
        }

        public void AddRewards(List<Reward> rewards)
        {
            _towerSessionModel.AddRewards(rewards);
        }

        public void ClearRewards()
        {
            _towerSessionModel.ClearRewards();
        }

        /// <summary>
        /// Builds the rewards for one stage id, and an unknown stage returns an empty list. Each of
        /// the four fixed currency columns adds a Currencies reward only when its amount is above
        /// zero. Then, if the row lists weighted rewards, one chance roll with chance_for_rewards
        /// decides whether a single extra reward is added.
        /// </summary>
        public List<Reward> GetRewardsForStage(string stage)
        {
            List<Reward> rewards = new List<Reward>();
            TowerDefData definition = _towerDefModel.GetDefinition(stage);
            if (definition != null)
            {
                if(definition.currency_1_amount > 0)
                {
                    rewards.Add(new Reward()
                    {
                        RewardType = RewardType.Currencies,
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, definition.currency_1),
                        Amount = definition.currency_1_amount
                    });
                }
                if (definition.currency_2_amount > 0)
                {
                    rewards.Add(new Reward()
                    {
                        RewardType = RewardType.Currencies,
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, definition.currency_2),
                        Amount = definition.currency_2_amount
                    });
                }
                if (definition.currency_3_amount > 0)
                {
                    rewards.Add(new Reward()
                    {
                        RewardType = RewardType.Currencies,
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, definition.currency_3),
                        Amount = definition.currency_3_amount
                    });
                }
                if (definition.currency_4_amount > 0)
                {
                    rewards.Add(new Reward()
                    {
                        RewardType = RewardType.Currencies,
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, definition.currency_4),
                        Amount = definition.currency_4_amount
                    });
                }

                List<RewardWithWeight> weightedRewards = definition.Rewards;
                if (weightedRewards.Count > 0)
                {
                    if (_randomGeneratorModel.GetRandomChance(definition.chance_for_rewards))
                    {
                        // Weights are collected in list order, so the index from
                        // RandomIndexByWeights points back into weightedRewards.
                        var weights = new List<int>();
                        foreach (var tr in weightedRewards)
                            weights.Add(tr.Weight);

                        var randomIndex = _randomGeneratorModel.RandomIndexByWeights(weights);
                        RewardWithWeight rewardWithWeight = weightedRewards[randomIndex];
                        // The chosen entry becomes a concrete reward through its LevelRange and
                        // the tower random generator.
                        var rewad = _gameContext.RewardsModel.GenerateRandomReward(
                            _randomGeneratorModel,
                            rewardWithWeight.Reward,
                            rewardWithWeight.LevelRange);
                        rewards.Add(rewad);
                    }
                }
            }
            return rewards;
        }

        /// <summary>
        /// Generates one reward per OneTimeRewards entry of the stage, each within its level range.
        /// There is no chance roll, so every entry yields a reward.
        /// </summary>
        public List<Reward> GetChestRewardsForStage(string stage)
        {
            List<Reward> rewards = new List<Reward>();
            TowerDefData definition = _towerDefModel.GetDefinition(stage);
            List<RewardWithLevelRange> oneTimeRewardsWithLevelRanger =
                definition.OneTimeRewards;
            foreach (var rewardWithLevelRange in oneTimeRewardsWithLevelRanger)
            {
                var reward = 
                    _gameContext.RewardsModel.GenerateRandomReward(
                        _randomGeneratorModel,
                        rewardWithLevelRange.Reward,
                        rewardWithLevelRange.LevelRange);
                rewards.Add(reward);
            }

            return rewards;
        }

        /// <summary>
        /// Answers from the saved session slots, not from Squad, so it reflects what ApplySquad
        /// last recorded.
        /// </summary>
        public bool IsHeroInSquad(int heroInstId)
        {
            List<SquadSlotData> towerSquadSlots = _towerSessionModel.GetData().SquadSlots;

            for (int i = 0; i < towerSquadSlots.Count; i++)
            {
                SquadSlotData squadData = towerSquadSlots[i];
                if( squadData.HeroInstId == heroInstId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// stage is turned into its decimal string to find the row, so 3 becomes "3". wave is a
        /// zero-based index into the row's comma-separated enemies list. The wave counts as a boss
        /// wave when that entry contains "Boss", and the match is case-sensitive.
        /// </summary>
        public bool IsBossWave(int stage, int wave)
        {
            string stageId = stage.ToString();
            TowerDefData towerStageDefinition =
                _gameContext.DefinitionsModel.TowerDefModel.GetDefinition(stageId);
            string[] towerEnemies =
                ParseUtils.GetArrayFromCommaString(towerStageDefinition.enemies);

            if (towerEnemies[wave].Contains("Boss"))
            {
                return true;
            }

            return false;
        }

        public struct ElementChangedEvent : IEvent
        {
            public ElementType NewElement;
        }
    }
}
