/*
 * Defines the "campaign:claim_double_loot" input and a command that passes the campaign's stored
 * previous rewards to the rewards model, then clears that store. The command returns an output
 * object with nothing set on it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct DoubleClaimCampaignRewardsInput : ICommandInputData
    {
        public List<Reward> Rewards;
        public string GetCommandName()
        {
            return "campaign:claim_double_loot";
        }
    }
    
    public class DoubleClaimCampaignRewardsCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            CommandOutputData commandOutputData = new CommandOutputData();
            // The cast requires the input to be this struct type.
            DoubleClaimCampaignRewardsInput doubleClaimCampaignRewardsInput = (DoubleClaimCampaignRewardsInput)actionData;
            
            gameContext.RewardsModel.Add(gameContext.CampaignModel.GetPrevRewards(), 1);
            // Runs after the add, so the stored previous rewards are read before they are cleared.
            gameContext.CampaignModel.ClearPrevRewards();
            
            return commandOutputData;
        }
    }
}
