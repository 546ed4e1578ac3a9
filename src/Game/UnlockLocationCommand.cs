/*
 * Records a Loop notification for the given LoopId when a location is unlocked, and returns a
 * plain CommandOutputData.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class UnlockLocationCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(
            GameContext gameContext, ICommandInputData actionData)
        {
            UnlockLocationInputData inputData = (UnlockLocationInputData)actionData;

            CommandOutputData commandData = new CommandOutputData();

            // The WasNotification check keeps repeated unlocks of the same LoopId from adding the
            // notification twice.
            if (!gameContext.NotificationModel.WasNotification(NotificationType.Loop, inputData.LoopId))
            {
                gameContext.NotificationModel.AddNotification(NotificationType.Loop, inputData.LoopId, true);
            }

            return commandData;
        }
    }
}
