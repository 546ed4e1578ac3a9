/*
 * Starts the campaign boss stage and returns an empty output. The input data is not read.
 */
using DalleMex.Common;
using DalleMex.Game;

namespace DalleMex.Game
{
    public class CampaignStartBossStageCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            CampaignStartBossStageOutput CampaignStartBossStageOutput = new CampaignStartBossStageOutput();
            
            gameContext.CampaignModel.StartBossStage();
            
            return CampaignStartBossStageOutput;
        }
    }
}
