/*
 * Defines the payload and command that set the player's avatar. The command passes IconId straight
 * to PlayerModel.SetAvatarId, with no price or other check in this code, and returns an empty
 * output.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ChangePlayerAvatarInput : ICommandInputData
    {
        public int IconId;

        public string GetCommandName()
        {
          return "player:change_avatar";
        }
    }

    public class ChangePlayerAvatarOutput : CommandOutputData
    {
    }

    public class ChangePlayerAvatarCommand : GameCommand
    {
        public ChangePlayerAvatarCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (ChangePlayerAvatarInput)actionData;
            var outputData = new ChangePlayerAvatarOutput();

            gameContext.PlayerModel.SetAvatarId(inputData.IconId);

            return outputData;
        }
    }
}
