/*
 * Defines the payload and command that mark a loop location as seen. The command removes the
 * Loop-type notification keyed by LoopId from the notification model and returns a plain
 * CommandOutputData.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct SeenLocationInputData : ICommandInputData
    {
        public int LoopId;
        public string GetCommandName()
        {
          return "tutorial:seen_location";
        }
    }

    public class SeenLocationCommand : GameCommand
    {
        public SeenLocationCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (SeenLocationInputData)actionData;
            var commandOutputData = new CommandOutputData();

            gameContext.NotificationModel.RemoveNotification(NotificationType.Loop, commandInputData.LoopId);

            return commandOutputData;
        }
    }
}
