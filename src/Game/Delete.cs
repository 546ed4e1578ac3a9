/*
 * Command that removes the listed notifications from the notification model and answers with an
 * empty DeleteNotificationsOutput. The input must be a DeleteNotificationsInput, since the
 * unboxing cast throws InvalidCastException for any other type.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct DeleteNotificationsInput : ICommandInputData
    {
        public List<NotificationData> Notifications;

        public string GetCommandName()
        {
            return "notifications:delete";
        }
    }

    public class DeleteNotificationsOutput : CommandOutputData {}

    public class DeleteNotificationsCommand : GameCommand {

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (DeleteNotificationsInput)actionData;
            var outputData = new DeleteNotificationsOutput();
            gameContext.NotificationModel.RemoveNotifications(inputData.Notifications);
            return outputData;
        }
    }
}
