/*
 * Defines the payload and command that enable a tutorial group by name. The command passes
 * GroupName to TutorialModel.SetGroupEnabled, the same call start setup makes for each tutorial in
 * the start data, and returns an empty output.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct EnableTutorialGroupInput : ICommandInputData
    {
        public string GroupName;

        public string GetCommandName()
        {
          return "tutorial:group_enable";
        }
    }

    public class EnableTutorialGroupOutput : CommandOutputData
    {
    }

    public class EnableTutorialGroupCommand : GameCommand
    {
        public EnableTutorialGroupCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (EnableTutorialGroupInput)actionData;
            var commandOutputData = new EnableTutorialGroupOutput();

            gameContext.TutorialModel.SetGroupEnabled(commandInputData.GroupName);
            return commandOutputData;
        }
    }
}
