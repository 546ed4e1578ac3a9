/*
 * Runs a similar offline campaign progression, but plays each stage one at a time through a
 * SingleStageFightBehaviour. Calculate, which needs SetGameContext and SetFightBehaviour first,
 * sets up the state and starts the first stage. Update only ticks the running fight. The
 * StageEndedEvent handler moves the stage up or down, adds the stage's time, and then either
 * schedules the next stage or marks the run finished. GetResult serializes the output to JSON.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Server
{
    public class OfflineCampaignCalculatorVisual : IServerFightCalculator
    {
        private const int RunToStartPositionsDuration = 3000;
        private const int StageEndDuration = 3000;

        public OfflineCampaignCalculatorVisual(OfflineProgressServerInput input)
        {
            _input = input;
        }

        public bool IsFinished { get; private set; }

        public void SetGameContext(IGameContext gameContext)
        {
            _gameContext = gameContext;
        }

        public void SetLogger(ServerLogger logger)
        {
            _logger = logger;
        }

        public void SetFightBehaviour(SingleStageFightBehaviour fightBehaviour)
        {
            _fightBehaviour = fightBehaviour;
        }

        public void Calculate()
        {
            _playerFightTeam = FightUtils.GetPlayersFightTeam(_gameContext.CampaignModelReadOnly.Squad);
            _duration = 0;
            _offlineTime = _input.OfflineSeconds * 1000;
            _lootTimeLeft = _input.LootTimeLeft * 1000;
            _stageId = _input.Campaign.Stage;
            _maxPossibleStage = _input.Campaign.MaxStage;
            // The cap is the max stage rounded up to a multiple of ten: MaxStage 37 gives 40, and
            // 40 stays 40.
            while (_maxPossibleStage % 10 != 0)
            {
                _maxPossibleStage++;
            }

            _output = new OfflineProgressOutput
            {
                MaxStagePerFight = 0,
                ActualStage = _stageId,
                Stages = new List<StageData>()
            };

            _fightBehaviour.ActivateView();
            // With the zero-seed setting, fights use the fixed seed 0 instead of a random one.
            if (_gameContext.GameSettings.ForzeZeroSeed)
            {
                _fightBehaviour.FightViewDataProvider.FightSeedIsRandom = false;
                _fightBehaviour.FightViewDataProvider.FightSeed = 0;
            }
            StartNextStage();
        }

        public void Update()
        {
            if (IsFinished)
            {
                return;
            }

            if (_isRunningStage)
            {
                // Ticking only while a stage runs leaves the fight idle during the pause between
                // stages.
                _fightBehaviour.Tick();   
            }
        }

        private void StartNextStage()
        {
            var definition = _gameContext.DefinitionsModel.CampaignDefModel.GetDefinition(_stageId, false, true);
            var enemyFightTeam = FightUtils.GetCampaignEnemies(_stageId.ToString());

            // The team object is reused for every stage, so its units are reset before each one.
            foreach (var p in _playerFightTeam.Squads[0].UnitDatas)
            {
                p.Reset();
            }
                
            _fightBehaviour.StartStage(_stageId.ToString(), new string[]{ string.Empty }, _playerFightTeam, enemyFightTeam, definition.fights_offsets_id);
            _isRunningStage = true;
            
            // Registers a handler each time a stage starts, ahead of the fight component, which
            // clears the stage's fight datas when the stage ends.
            _fightBehaviour.Context.EventAggregator.Register<StageEndedEvent>(OnStageEnded, HandlerPriority.High);
        }
        
        private void OnStageEnded(StageEndedEvent evt)
        {
            // Stops Update from ticking until the next stage starts.
            _isRunningStage = false;
            
            var won = _fightBehaviour.FightViewDataProvider.LastStageWon;
            if (won)
            {
                _stageId++;
                // A win moves up one stage but never above the cap, and a loss moves down one.
                // ClampStage then keeps the result between 1 and the stage count minus one.
                if (_stageId > _maxPossibleStage)
                {
                    _stageId--;
                }
            }
            else
            {
                _stageId--;
            }

            _stageId = ClampStage(_stageId);
            
            double duration = 0;
            // Stage time is one run-in plus, for each fight, a run-in and the fight's duration.
            // Fights of 10000 and 12000 ms give 31000 ms.
            double stageDuration = RunToStartPositionsDuration;
            foreach (var result in _fightBehaviour.FightViewDataProvider.FightDatas)
            {
                stageDuration += RunToStartPositionsDuration;
                stageDuration += result.Duration;
            }

            duration += stageDuration;

            // Landing on the cap steps back one, so the next stage played stays below the cap.
            if (_stageId == _maxPossibleStage)
            {
                _stageId--;
            }
            
            
            _output.ActualStage = _stageId;
            _output.MaxStagePerFight = _stageId > _output.MaxStagePerFight ? _stageId : _output.MaxStagePerFight;
            
            if (won && _lootTimeLeft > 0)
            {
                // On a normal win the won stage is one below the new stage, so winning 12 records
                // a win for 12.
                _output.AddWin(_stageId - 1);
            }

            // The times are updated after the win check, so that check used the loot time left
            // before this stage.
            _duration += duration;
            _lootTimeLeft -= duration;
            
            if (_duration < _offlineTime)
            {
                // The next stage starts after a 0.5 delay through DelayedCall. The run ends only
                // once the summed stage times reach the offline time.
                DelayedCall.To(StartNextStage, 0.5f);
            }
            else
            {
                Finished();
            }
        }

        private void Finished()
        {
            IsFinished = true;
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
        private SingleStageFightBehaviour _fightBehaviour;
        private bool _isRunningStage;
    }
}
