/*
 * Claims campaign loot passed in by the caller. Pending and previous rewards are cleared, the
 * claimed list is stored as the new previous rewards and granted once. The fill start time is then
 * reset to null.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ClaimCampaignRewardsInput : ICommandInputData
    {
        public List<Reward> Rewards;
        public string GetCommandName()
        {
            return "campaign:claim_loot";
        }
    }
    
    public class ClaimCampaignRewardsCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            ClaimCampaignRewardsInput claimCampaignRewardsInput = (ClaimCampaignRewardsInput)actionData;
            CommandOutputData commandOutputData = new CommandOutputData();

            List<Reward> rewards = claimCampaignRewardsInput.Rewards;
            // Both lists are cleared before AddPrevRewards, so the previous-rewards list ends up
            // holding only this claim.
            gameContext.CampaignModel.ClearRewards();
            gameContext.CampaignModel.ClearPrevRewards();
            gameContext.CampaignModel.AddPrevRewards(rewards);
            gameContext.RewardsModel.Add(rewards, 1);
            gameContext.CampaignModel.SetFillStartedTime(null);

            return commandOutputData;
        }
    }
}
