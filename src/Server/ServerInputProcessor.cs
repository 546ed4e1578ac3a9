/*
 * Chooses the offline campaign calculator that matches the game settings, and fills the game
 * models from the input during construction.
 */
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Server
{
    using System;
    using Presentation;

    public class ServerInputProcessor
    {
        public ServerInputProcessor(IServerInput serverInput, ServerLogger logger, GameContext gameContext)
        {
            _gameContext = gameContext;
            // Any other input type becomes null here and is passed on as null.
            var offlineProgressInput = serverInput as OfflineProgressServerInput;

            // Server is checked before VisualServer, so the headless calculator is chosen when
            // both are set. If neither is set, construction throws.
            if (gameContext.GameSettings.Server)
            {
                _calculator = new OfflineCampaignCalculator(offlineProgressInput);
            }
            else if (gameContext.GameSettings.VisualServer)
            {
                _calculator = new OfflineCampaignCalculatorVisual(offlineProgressInput);
            }
            else
            {
                throw new Exception("Invalid GameSettings parameters for Server");
            }
   
            // The models are filled in the constructor, so they are ready before the caller runs
            // Calculate.
            FillGameModelsWithData(offlineProgressInput);
        }
        
        private void FillGameModelsWithData(OfflineProgressServerInput serverInput)
        {
            var gameModelsFiller = new ServerGameModelsFiller(_gameContext);
            gameModelsFiller.FillWithData(serverInput);
        }

        public IServerFightCalculator GetFightCalculator()
        {
            return _calculator;
        }
        
        private readonly IServerFightCalculator _calculator;
        private readonly GameContext _gameContext;
    }
}
