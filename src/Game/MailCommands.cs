/*
 * Defines the payload and command for claiming a mail. The command adds the payload's Rewards list
 * once through the rewards model and returns an empty output.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ClaimMailCommandInputData : ICommandInputData
    {
        public int MailId;
        /// <summary>
        /// JsonIgnore keeps Rewards out of the serialized payload, so only MailId is written. The
        /// command reads Rewards, so it must be filled in memory before the command runs.
        /// </summary>
        [JsonIgnore] public List<Reward> Rewards;

        public string GetCommandName()
        {
            return "mails:claim";
        }
    }

    public class ClaimMailCommandOutputData : CommandOutputData
    {
    }

    public class ClaimMailCommand : GameCommand
    {
        public ClaimMailCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (ClaimMailCommandInputData)actionData;
            var commandOutputData = new ClaimMailCommandOutputData();

            gameContext.RewardsModel.Add(commandInputData.Rewards, 1);
            return commandOutputData;
        }
    }
}
