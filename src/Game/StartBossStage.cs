/*
 * Declares only the input, named campaign:start_boss_stage, and an empty output type for starting
 * a boss stage.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct CampaignStartBossStageInput : ICommandInputData
    {
        public string GetCommandName()
        {
            return "campaign:start_boss_stage";
        }
    }

    public class CampaignStartBossStageOutput : CommandOutputData {}
}
