/*
 * Advances a hero after two gates pass: the player can afford the advance price and the hero model
 * allows the advance. Either failed gate returns an empty output before anything is paid or
 * changed. Otherwise the price is paid and then the hero is advanced.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct AdvanceHeroCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public string GetCommandName()
        {
            return "hero:advance";
        }
    }
    
    public class AdvanceHeroCommandOutputData : CommandOutputData
    {
        public AdvanceHeroCommandOutputData()
        {
        }
    }

    public class AdvanceHeroCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            AdvanceHeroCommandInputData advanceHeroCommandInputData = (AdvanceHeroCommandInputData) actionData;
            AdvanceHeroCommandOutputData commandOutputData = new AdvanceHeroCommandOutputData();

            // The price is computed for the hero as it is now, before any change, so the amount
            // checked is the same amount paid below.
            List<Price> price = gameContext.HeroModel.GetAdvancePrice(advanceHeroCommandInputData.HeroInstId);

            if (!gameContext.PriceModel.CheckAmount(price))
            {
                // An empty output rather than null is returned, so GameCommand.Execute still
                // attaches the event log and saves.
                return commandOutputData;
            }

            if (!gameContext.HeroModel.CanAdvance(advanceHeroCommandInputData.HeroInstId))
            {
                return commandOutputData;
            }

            gameContext.PriceModel.Pay(price);
            gameContext.HeroModel.AdvanceHero(advanceHeroCommandInputData.HeroInstId);

            return commandOutputData;
        }
    }
}
