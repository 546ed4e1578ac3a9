/*
 * Computes the result of one campaign stage fight. The player team from LeftHeroes fights the
 * campaign enemies for StageId, using that stage's campaign definition for fight offsets, and the
 * win flag is kept as text. SetGameContext must come before Calculate.
 */
using System;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using FightUtils = DalleMex.Presentation.FightUtils;
using UnityEngine;

namespace DalleMex.Server
{
    public class OnlineCampaignCalculator : IServerFightCalculator
    {
        public OnlineCampaignCalculator(ServerInput input)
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
        /// Update throws; only the one-shot Calculate path is supported.
        /// </summary>
        public void Update()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// It has no setter, so it stays false.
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
            // The result text is "True" or "False" from bool.ToString.
            _result = result.ToString();
        }
        
        private bool CalculateStage(int stageId, FightTeam playerFightTeam)
        {
            var definition = _gameContext.DefinitionsModel.CampaignDefModel.GetDefinition(stageId, false, true);
            // Enemies are looked up by the stage id's string form.
            var enemyFightTeam = FightUtils.GetCampaignEnemies(stageId.ToString());
         
            var result = FightUtils.CalculateStage("Calculated Campaign " + stageId, definition.fights_offsets_id, playerFightTeam, enemyFightTeam, out var won, out _, out _);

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
