/*
 * Simulates campaign play over an offline period without drawing anything. Stages are fought one
 * after another, moving up a stage on a win and down on a loss, until the summed simulated stage
 * time reaches the offline time. SetGameContext and Calculate must run first to set up the team,
 * the millisecond timers and the stage cap. Each Update then simulates up to ten stages, and
 * GetResult serializes the shared output to JSON. Wins are counted per stage only while loot time
 * remains.
 */
using System.Collections.Generic;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;

namespace DalleMex.Server
{
    public class OfflineCampaignCalculator : IServerFightCalculator
    {
        private const int StagesPerUpdate = 10;
        private const int RunToStartPositionsDuration = 3000;
        private const int StageEndDuration = 3000;
        
        public OfflineCampaignCalculator(OfflineProgressServerInput input)
        {
            _input = input;
        }

        public bool IsFinished { get; private set; }

        public void SetFightBehaviour(SingleStageFightBehaviour fightBehaviour)
        {
            throw new System.NotSupportedException();
        }

        public void SetGameContext(IGameContext gameContext)
        {
            _gameContext = gameContext;
        }

        public void SetLogger(ServerLogger logger)
        {
            _logger = logger;
        }

        public void Calculate()
        {
            _playerFightTeam = FightUtils.GetPlayersFightTeam(_gameContext.CampaignModelReadOnly.Squad);
            _duration = 0;
            // Input times are in seconds; every simulated duration here is in milliseconds.
            _offlineTime = _input.OfflineSeconds * 1000;
            _lootTimeLeft = _input.LootTimeLeft * 1000;
            _stageId = _input.Campaign.Stage;
            _maxPossibleStage = _input.Campaign.MaxStage;
            
            // The cap is the max stage rounded up to a multiple of ten, raised by ten first when
            // the current stage is itself a multiple of ten. For example, MaxStage 37 gives 40,
            // and Stage 40 with MaxStage 40 gives 50.
            if (_stageId % StagesPerUpdate == 0)
            {
                _maxPossibleStage = _maxPossibleStage + StagesPerUpdate;
            }
            
            while (_maxPossibleStage % StagesPerUpdate != 0)
            {
                _maxPossibleStage++;
            }

            _output = new OfflineProgressOutput
            {
                MaxStagePerFight = 0,
                ActualStage = _stageId,
                Stages = new List<StageData>()
            };
        }

        public void Update()
        {
            if (IsFinished)
            {
                return;
            }

            for (var i = 0; i < StagesPerUpdate; i++)
            {
                if (_duration < _offlineTime)
                {
                    // Loot time is reduced only after the stage, so the win check inside it uses
                    // the loot time left before this stage.
                    var duration = CalculateOneStage(ref _stageId, _playerFightTeam);
                    _duration += duration;
                    _lootTimeLeft -= duration;
                }
                else
                {
                    Finished();
                    return;
                }
            }
        }

        private void Finished()
        {
            IsFinished = true;
        }

        private double CalculateOneStage(ref int stageId, FightTeam playerFightTeam)
        {
            double duration = 0;

            var won = CalculateStage(stageId, playerFightTeam, out var results);
            var shouldCountStageWhenWon = false;
            if (won)
            {
                stageId++;
                // Reaching the cap records it as the highest stage and then steps back, so play
                // never goes past the stage below the cap. With cap 40, winning stage 39 records
                // 40 and stays on 39.
                if (stageId >= _maxPossibleStage)
                {
                    _output.MaxStagePerFight = stageId;
                    shouldCountStageWhenWon = true;
                    stageId--;
                }
            }
            else
            {
                stageId--;
            }
            
            // Keeps the stage between 1 and the stage count minus one, so a loss on stage 1 stays
            // on stage 1.
            stageId = ClampStage(stageId);

            // Stage time is one run-in plus, for each fight, a run-in and the fight's duration.
            // Fights of 10000 and 12000 ms give 3000 + 13000 + 15000 = 31000 ms.
            double stageDuration = RunToStartPositionsDuration;
            foreach (var result in results)
            {
                stageDuration += RunToStartPositionsDuration;
                stageDuration += result.Duration;
            }

            duration += stageDuration;
            
            
            _output.ActualStage = stageId;
            _output.MaxStagePerFight = stageId > _output.MaxStagePerFight ? stageId : _output.MaxStagePerFight;
            
            if (won && _lootTimeLeft > 0)
            {
                // The won stage is normally one below the new stage, so winning 12 moves to 13 and
                // records 12. At the cap the stage was already stepped back, so the current stage
                // is recorded.
                _output.AddWin(shouldCountStageWhenWon ? stageId : stageId - 1);
            }
           
            return duration;
        }

        private bool CalculateStage(int stageId, FightTeam playerFightTeam, out List<DalleMex.FightCore.FightData> results)
        {
            var definition = _gameContext.DefinitionsModel.CampaignDefModel.GetDefinition(stageId, false, true);
            var enemyFightTeam = FightUtils.GetCampaignEnemies(stageId.ToString());
            
            // The same FightTeam is reused for every simulated stage, so its units are reset
            // before each fight.
            foreach (var p in playerFightTeam.Squads[0].UnitDatas)
            {
                p.Reset();
            }
         
            var result = FightUtils.CalculateStage("Calculated Offline " + stageId, definition.fights_offsets_id, playerFightTeam, enemyFightTeam, out var won, out _, out _);

            results = result;
            return won;
        }

        public string GetResult()
        {
            _result = JsonUtility.ToJson(_output);
            return _result;
        }

        private int ClampStage(int stageId)
        {
            if (stageId < 1)
            {
                stageId = 1;
            }

            if (stageId >= _gameContext.DefinitionsModel.CampaignDefModel.GetStageCount())
            {
                stageId = _gameContext.DefinitionsModel.CampaignDefModel.GetStageCount() - 1;
            }
            
            return stageId;
        }
        
        private readonly OfflineProgressServerInput _input;
        private OfflineProgressOutput _output;
        
        private IGameContext _gameContext;
        private ServerLogger _logger;
        private string _result;
        private double _duration;
        private double _lootTimeLeft;
        private int _offlineTime;
        private int _stageId;
        private FightTeam _playerFightTeam;
        private int _maxPossibleStage;
        private bool _nextBossUnlocked;
        private int _startStageId;
        
    }
}
