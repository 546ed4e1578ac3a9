/*
 * Command for a lost stage. The campaign model handles the loss, the player's TotalDefeats count
 * goes up by one, and an empty CampaignStageLostOutput is returned.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct CampaignStageLostInput : ICommandInputData
    {
        
        public string GetCommandName()
        {
            return "campaign:lose_stage";
        }
    }
    
    public class CampaignStageLostOutput : CommandOutputData {}

    public class CampaignStageLostCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var outputData = new CampaignStageLostOutput();
            gameContext.CampaignModel.OnStageLost();
            // player stats
            gameContext.PlayerStatsModel.TotalDefeats++;
            return outputData;
        }
    }
}
