/*
 * Runs the daily dungeon: Start seeds a dungeon random generator, reads the backend clock, picks
 * the current element from the dungeon time definitions and starts a countdown to the end of the
 * day. Tick decrements that countdown every frame and raises ElementChangedEvent when it runs out.
 * The squad is held twice, as the in-memory Squad and as slot records in DungeonSessionModel.
 * LoadSessionData rebuilds the first from the second, and ApplySquad rewrites both and tells the
 * hero model about every change. Stage progress is read and written through the session model for
 * CurrentElement, so Start must run before those calls.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.FightCore;
using UnityEngine;

namespace DalleMex.Game
{
    /// <summary>
    /// Registers its envelope and session model under DungeonEnvelope.Id in the constructor, so the
    /// game context can persist and restore the dungeon state.
    /// </summary>
    public class DungeonModel : GameModel, IDungeonModel
    {
        /// <summary>
        /// Persisted side of the dungeon: squad slots, per-element max stages and collected
        /// rewards; registered with the game context in the constructor.
        /// </summary>
        private readonly DungeonSessionModel _dungeonSessionModel;
        private readonly HeroModel _heroModel;
        private readonly DungeonDefModel _dungeonDefModel;
        private readonly DungeonTimesDefModel _dungeonTimesDefModel;

        /// <summary>
        /// In-memory squad built from the definition's squad layout; rebuilt from session slots in
        /// LoadSessionData and from caller data in ApplySquad.
        /// </summary>
        public Squad Squad { get; }
        /// <summary>
        /// Set once in Start, to None when no time definition matches the backend time;
        /// OnTimeExpired does not change it.
        /// </summary>
        public ElementType CurrentElement { get; private set; }

        /// <summary>
        /// Created in Start with the Dungeon seed type, so GetRewardsForStage can only roll random
        /// rewards after Start has run.
        /// </summary>
        private RandomGeneratorModel _randomGeneratorModel;

        /// <summary>
        /// Seconds left in the countdown set by Start; Tick subtracts frame time and fires the
        /// expiry once when the value crosses zero.
        /// </summary>
        private float _timeLeft;
        private float _lastUpdate;

        /// <summary>
        /// Time definition that matched the backend time at Start, or null; exposed read-only as
        /// CurrentDungeonDefinition.
        /// </summary>
        private DungeonTimeDefData _currentDungeonTimeDef;

        public DungeonTimeDefData CurrentDungeonDefinition
        {
            get { return _currentDungeonTimeDef; }
        }

        /// <summary>
        /// Squad and definition lookups are ready right after construction, but the random
        /// generator, element and countdown wait for Start.
        /// </summary>
        public DungeonModel(GameContext gameContext) : base(gameContext)
        {
            Squad = new Squad(gameContext.DefinitionsModel.DungeonDefModel.GetSquadDefinition());

            _progressModelEnvelope = new DungeonEnvelope();
            gameContext.RegisterEnvelope(DungeonEnvelope.Id, typeof(DungeonEnvelope));
            _heroModel = gameContext.HeroModel;
            _dungeonDefModel = gameContext.DefinitionsModel.DungeonDefModel;

            _dungeonTimesDefModel = gameContext.DefinitionsModel.DungeonTimesDefModel;

            _dungeonSessionModel = new DungeonSessionModel();
            gameContext.RegisterSessionModel(DungeonEnvelope.Id, _dungeonSessionModel);
        }

        /// <summary>
        /// Cached name of CurrentElement, refreshed only in Start, e.g. "None" when no definition
        /// matched.
        /// </summary>
        public string CurrentElementString { get; private set; }

        public override void Start()
        {
            base.Start();

            _randomGeneratorModel = new RandomGeneratorModel(_gameContext.SeedModel, SeedType.Dungeon,0);
            DateTime now = _gameContext.BackendTime.GetTime();
            // Counts to one second before the next backend midnight: at 22:30:15 the span is 1h
            // 29m 44s, so _timeLeft becomes 5384 seconds.
            var remaining = new TimeSpan(0, 24 - now.Hour - 1, 60 - now.Minute -1, 60 - now.Second - 1);
            _timeLeft = (float) remaining.TotalSeconds;
            
            // A null result means no dungeon element is active, which is stored below as
            // ElementType.None.
            _currentDungeonTimeDef = _dungeonTimesDefModel.GetCurrent(true, "monday", now);

            if (_currentDungeonTimeDef == null)
            {
                CurrentElement = ElementType.None;
            }
            else
            {
                CurrentElement = _currentDungeonTimeDef.ElementType;
            }

            CurrentElementString = CurrentElement.ToString();
        }

        public override void LoadSessionData()
        {
            // The stored slot list is iterated directly, so it must be non-null here.
            var slotsData = _dungeonSessionModel.GetData().SquadSlots;

            // Clearing first makes a repeated load replace the squad instead of appending to it.
            Squad.Clear();

            for (int i = 0; i < slotsData.Count; i++)
            {
                SquadSlotData slotData = slotsData[i];

                // Null entries and slots with HeroInstId 0 are empty, because ClearHeroes and
                // RemoveHero mark slots empty with 0 instead of removing them.
                if (slotData != null && slotData.HeroInstId != 0)
                {
                    IHeroDataReadOnly hero = _heroModel.GetHero(slotData.HeroInstId, true);
                    Squad.Add(hero, slotData.DefId);
                }
            }
        }

        public override void Tick()
        {
            base.Tick();

            // Counts down only while time is left, so OnTimeExpired runs at most once per Start:
            // after the crossing _timeLeft stays at or below zero and nothing here resets it.
            if (_timeLeft > 0)
            {
                // Time.deltaTime is Unity's frame duration in seconds, so the countdown follows
                // frame time and not the backend clock.
                _timeLeft -= Time.deltaTime;

                if (_timeLeft <= 0)
                {
                    OnTimeExpired();
                }
            }
        }

        /// <summary>
        /// Looks up the element for just after the day boundary and announces it. CurrentElement
        /// and the countdown stay as they are, so the new element reaches other code only through
        /// ElementChangedEvent.
        /// </summary>
        private void OnTimeExpired()
        {
            DateTime now = _gameContext.BackendTime.GetTime();
            // One minute ahead so the lookup falls past the boundary: a countdown ending at
            // 23:59:59 looks up 00:00:59 of the next day.
            now = now.AddMinutes(1);

            DungeonTimeDefData def = _dungeonTimesDefModel.GetCurrent(true, "monday", now);
            // No matching definition is reported as ElementType.None, the same fallback that Start
            // uses.
            if (def != null)
            {
                var newElement = def.ElementType;
                EventAggregator.Trigger(
                    new ElementChangedEvent()
                    {
                        NewElement = newElement
                    });
            }
            else
            {
                EventAggregator.Trigger(
                    new ElementChangedEvent()
                    {
                        NewElement = ElementType.None
                    });
            }
        }

        /// <summary>
        /// Whole seconds, truncated toward zero; after expiry the stored value can be negative, so
        /// -0.4 gives 0 and -1.7 gives -1.
        /// </summary>
        public int GetRemainingTime()
        {
            return (int)_timeLeft;
        }

        /// <summary>
        /// Replaces the whole squad. Leaving heroes are reported first, while Squad still holds
        /// them; then the in-memory squad and the stored slots are emptied, and each non-empty
        /// entry is added to both and reported as added.
        /// </summary>
        public void ApplySquad(SquadSlotData[] squadSlotsData)
        {
            foreach (var slot in Squad.SquadSlots)
            {
                if (slot.HeroData != null)
                {
                    _heroModel.OnHeroRemovedFromSquad(slot.HeroData.InstId, Loop.Dungeon);
                }
            }

            Squad.Clear();

            // Stored slots are kept and only marked empty, so AddHero below reuses the slot whose
            // DefId matches, and positions not sent again stay empty.
            _dungeonSessionModel.ClearHeroes();

            for (int i = 0; i < squadSlotsData.Length; i++)
            {
                SquadSlotData data = squadSlotsData[i];
                if (data != null)
                {
                    // HeroInstId 0 marks an empty position and is skipped, matching how
                    // LoadSessionData reads slots.
                    if (data.HeroInstId == 0)
                    {
                        continue;
                    }

                    IHeroDataReadOnly hero = _heroModel.GetHero(data.HeroInstId, true);
                    Squad.Add(hero, data.DefId);

                    // The entry's DefId is the squad position key, and the current player is
                    // recorded as the hero's owner.
                    _dungeonSessionModel.AddHero(data.HeroInstId, data.DefId,
                        _gameContext.PlayerModelReadOnly.GetPlayerId());
                    
                    _heroModel.OnHeroAddedToSquad(data.HeroInstId, Loop.Dungeon);
                }
            }
        }

        /// <summary>
        /// Sets progress for an explicit element without clamping; ElementType.None throws in the
        /// session model.
        /// </summary>
        public void SetMaxStage(ElementType elementType, int stageId)
        {
            _dungeonSessionModel.SetMaxStage(elementType, stageId);
        }

        /// <summary>
        /// Clamps to the range 1 to stage count minus 1 before storing the value for
        /// CurrentElement: with 10 stages, 0 becomes 1 and 15 becomes 9. Throws when CurrentElement
        /// is None.
        /// </summary>
        public void SetMaxStage(int stageId)
        {
            if (stageId < 1)
            {
                stageId = 1;
            }

            if (stageId >= _dungeonDefModel.GetStageCount())
            {
                stageId = _dungeonDefModel.GetStageCount() - 1;
            }

            _dungeonSessionModel.SetMaxStage(CurrentElement, stageId);
        }

        /// <summary>
        /// Reads progress for CurrentElement and throws when CurrentElement is None.
        /// </summary>
        public int GetMaxStage()
        {
            return _dungeonSessionModel.GetMaxStage(CurrentElement);
        }

        public List<Reward> GetRewards()
        {
            return _dungeonSessionModel.GetRewards();
        }

        public void AddRewards(List<Reward> rewards)
        {
            _dungeonSessionModel.AddRewards(rewards);
        }

        public void ClearRewards()
        {
            _dungeonSessionModel.ClearRewards();
        }

        /// <summary>
        /// Builds the rewards for one stage definition id. Each of the four currency columns with a
        /// positive amount adds one currency reward, so amounts 50, 0, 10, 0 give two rewards. If
        /// the definition lists weighted rewards and a roll against chance_for_rewards succeeds,
        /// one of them is then picked by weight and generated with its level range. An unknown id
        /// yields an empty list.
        /// </summary>
        public List<Reward> GetRewardsForStage(string stage)
        {
            List<Reward> rewards = new List<Reward>();
            DungeonDefData data = _dungeonDefModel.GetDefinition(stage, false);

            if (data != null)
            {
                // Currency names from the definition are turned into reward definition ids by the
                // rewards model.
                if (data.currency_1_amount > 0)
                {
                    rewards.Add(new Reward {
                        RewardType = RewardType.Currencies,
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, data.currency_1),
                        Amount = data.currency_1_amount
                    });
                }

                if (data.currency_2_amount > 0)
                {
                    rewards.Add(new Reward {
                        RewardType = RewardType.Currencies,
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, data.currency_2),
                        Amount = data.currency_2_amount
                    });
                }
                if (data.currency_3_amount > 0)
                {
                    rewards.Add(new Reward {
                        RewardType = RewardType.Currencies,
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, data.currency_3),
                        Amount = data.currency_3_amount
                    });
                }
                if (data.currency_4_amount > 0)
                {
                    rewards.Add(new Reward {
                        RewardType = RewardType.Currencies,
                        TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, data.currency_4),
                        Amount = data.currency_4_amount
                    });
                }

                List<RewardWithWeight> randomRewards = data.Rewards;
                // The chance roll happens only when the list is non-empty, because &&
                // short-circuits, so an empty list consumes no random value.
                if (randomRewards.Count > 0 && _randomGeneratorModel.GetRandomChance(data.chance_for_rewards))
                {
                    // Weights are copied in list order so the returned index points back into
                    // randomRewards.
                    List<int> weights = new List<int>();
                    foreach (RewardWithWeight reward in randomRewards)
                    {
                        weights.Add(reward.Weight);
                    }

                    int randomIndex = _randomGeneratorModel.RandomIndexByWeights(weights);
                    var randomReward = randomRewards[randomIndex];
                    Reward rr = _gameContext.RewardsModel.GenerateRandomReward(_randomGeneratorModel,randomReward.Reward, randomReward.LevelRange);

                    rewards.Add(rr);
                }
            }

            return rewards;
        }

        /// <summary>
        /// Checks the stored slots, not the in-memory Squad. Cleared slots hold 0, so an id of 0
        /// matches whenever an emptied slot exists.
        /// </summary>
        public bool IsHeroInSquad(int heroInstId)
        {
            var slotsData = _dungeonSessionModel.GetData().SquadSlots;
            for (int i = 0; i < slotsData.Count; i++)
            {
                SquadSlotData slotData = slotsData[i];

                if (slotData.HeroInstId == heroInstId)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsBossWave(int stage, int wave)
        {
            // The definition key is the element name, an underscore and the stage: Fire with stage
            // 3 gives "Fire_3".
            var key = CurrentElement + "_" + stage;
            var dungeonDefData = _gameContext.DefinitionsModel.DungeonDefModel.GetDefinition(key, false);
            // The definition is used without a null check, so the key must exist; a wave counts as
            // a boss wave when its entry in the enemies array, indexed by wave, contains the text
            // Boss.
            var dungeonMobs = ParseUtils.GetArrayFromCommaString(dungeonDefData.enemies);
            if (dungeonMobs[wave].Contains("Boss"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raised by OnTimeExpired with the element for the next period, or None if no definition
        /// matches.
        /// </summary>
        public struct ElementChangedEvent: IEvent
        {
            public ElementType NewElement;
        }
    }

    /// <summary>
    /// Persistence wrapper stored under the key "dungeon", the same key DungeonSessionData reports.
    /// SetData uses as, so data of another type leaves Data null.
    /// </summary>
    [Serializable]
    public class DungeonEnvelope : ProgressModelEnvelope
    {
        public const string Id = "dungeon";

        public override string Key
        {
            get { return Id; }
        }

        public DungeonSessionData Data;

        public DungeonEnvelope()
        {
            Data = new DungeonSessionData();
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            Data = sessionData as DungeonSessionData;
        }

    }
}
