/*
 * Command that adds a given list of rewards to the campaign and returns an empty output. The input
 * is unboxed, so any other input type throws InvalidCastException.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct CampaignAddLootInput : ICommandInputData
    {
        public List<Reward> Rewards;

        public string GetCommandName()
        {
            return "campaign:add_loot";
        }
    }

    public class CampaignAddLootCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (CampaignAddLootInput)actionData;
            gameContext.CampaignModel.AddRewards(inputData.Rewards);
            return new CommandOutputData();
        }
    }
}
