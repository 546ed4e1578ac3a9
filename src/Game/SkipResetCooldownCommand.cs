/*
 * Clears the campaign reset cooldown by storing a null last-reset time. The input is not read.
 */
using DalleMex.Common;
using DalleMex.Game;

namespace DalleMex.Game
{
    public struct SkipResetCooldownInput : ICommandInputData
    {
        public string GetCommandName()
        {
            return "campaign:skip_reset_cooldown";
        }
    }
    
    public class SkipResetCooldownCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            CommandOutputData commandOutputData = new CommandOutputData();
            // Null replaces the stored time rather than setting a new time.
            gameContext.CampaignModel.SaveLastResetTime(null);
            return commandOutputData;
        }
    }
}
