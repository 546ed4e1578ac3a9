/*
 * Command that changes nothing in the game context and only answers with an empty output.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct HeartBeatCommandInputData : ICommandInputData
    {
        public string GetCommandName()
        {
            return "heartbeat";
        }
    }

    public class HeartBeatCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            return new CommandOutputData();
        }
    }
}
