/*
 * Defines the payload and command that set the campaign stage directly. Although it uses the
 * tutorial command name, the command passes Stage to CampaignModel.SetStage without any check and
 * returns a plain CommandOutputData.
 */
using DalleMex.Common;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public struct CampaignSetStageInput : ICommandInputData
    {
        public int Stage;

        public string GetCommandName()
        {
            return "tutorial:set_stage";
        }
    }

    public class CampaignSetStageCommand : GameCommand
    {
        public CampaignSetStageCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (CampaignSetStageInput)actionData;

            gameContext.CampaignModel.SetStage(commandInputData.Stage);

            return new CommandOutputData();
        }
    }
}
