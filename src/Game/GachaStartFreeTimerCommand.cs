/*
 * Defines the payload and command that record use of a gacha's free pull. The command casts the
 * integer GachaDefId to the Gacha enum, passes it to the gachas model's OnFreeGachaUsed, and
 * returns a plain CommandOutputData.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct StartGachaTimerInput : ICommandInputData
    {
        public int GachaDefId;

        public string GetCommandName()
        {
            return "gacha:start_timer";
        }
    }

    public class StartGachaTimerCommand : GameCommand
    {
        public StartGachaTimerCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (StartGachaTimerInput)actionData;

            // An enum cast keeps the raw number, so an id with no matching Gacha member still
            // passes through as that value.
            gameContext.GachasModel.OnFreeGachaUsed((Gacha) commandInputData.GachaDefId);
            return new CommandOutputData();
        }
    }
}
