/*
 * Computes the result of a single dungeon stage fight. The player team built from LeftHeroes
 * fights the stage given by StageId, and the outcome is kept as text for GetResult. SetGameContext
 * must be called before Calculate, because the stage definition is read from the context.
 */
using System;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using FightUtils = DalleMex.Presentation.FightUtils;
using UnityEngine;

namespace DalleMex.Server
{
    public class DungeonCalculator : IServerFightCalculator
    {
        public DungeonCalculator(ServerInput input)
        {
            _input = input;
        }
        
        public void SetGameContext(IGameContext gameContext)
        {
            _gameContext = gameContext;
        }

        public void SetLogger(ServerLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Only the one-shot Calculate path is supported; stepping with Update throws.
        /// </summary>
        public void Update()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// It has no setter, so it keeps its default value of false.
        /// </summary>
        public bool IsFinished { get; }
        
        public void SetFightBehaviour(SingleStageFightBehaviour fightBehaviour)
        {
            throw new NotSupportedException();
        }

        public void Calculate()
        {
            var playerFightTeam = FightUtils.GetFightTeamFromSessionDatas(_input.LeftHeroes);
            // int.Parse throws when StageId is not a whole number.
            var maxStage = int.Parse(_input.StageId);
            
            var result = CalculateStage(maxStage, playerFightTeam);
            // The result is stored as bool text, so it is "True" or "False".
            _result = result.ToString();
        }
        
        private bool CalculateStage(int stageId, FightTeam playerFightTeam)
        {
            var definition = _gameContext.DefinitionsModel.DungeonDefModel.GetDefinition(stageId, false, true);
            var enemyFightTeam = FightUtils.GetTowerEnemies(stageId);
         
            // Only the win flag is used; the score and defense logs are discarded.
            var result = FightUtils.CalculateStage("Calculated Dungeon " + stageId, definition.fights_offsets_id, playerFightTeam, enemyFightTeam, out var won, out var _scoreLog, out var _defenseLog);

            return won;
        }

        public string GetResult()
        {
            return _result;
        }
      
        private ServerInput _input;
        private IGameContext _gameContext;
        private ServerLogger _logger;
        private string _result;
    }
}
