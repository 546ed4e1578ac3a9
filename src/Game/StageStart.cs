/*
 * Command that prepares the rewards for the campaign's current stage before it is played, and
 * answers with an empty output.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct CampaignStageStartInput : ICommandInputData
    {
        public string GetCommandName()
        {
            return "campaign:start_stage";
        }
    }

    public class CampaignStageStartCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            gameContext.CampaignModel.PrepareRewardsForStage(gameContext.CampaignModel.CurrentStage);
            return new CommandOutputData();
        }
    }
}
