/*
 * Defines the payload and command that disable a tutorial group by name. The command passes
 * GroupName to TutorialModel.SetGroupDisabled and returns an empty output. The enable command has
 * the same shape but calls SetGroupEnabled instead.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct DisableTutorialGroupInput : ICommandInputData
    {
        public string GroupName;

        public string GetCommandName()
        {
          return "tutorial:group_disable";
        }
    }

    public class DisableTutorialGroupOutput : CommandOutputData
    {
    }

    public class DisableTutorialGroupCommand : GameCommand
    {
        public DisableTutorialGroupCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (DisableTutorialGroupInput)actionData;
            var commandOutputData = new DisableTutorialGroupOutput();

            gameContext.TutorialModel.SetGroupDisabled(commandInputData.GroupName);
            return commandOutputData;
        }
    }
}
