using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Common.DefinitionData;
using DalleMex.Utils;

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
