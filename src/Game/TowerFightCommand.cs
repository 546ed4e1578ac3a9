/*
 * Defines the payload and command that set the tower squad. The command passes the SquadSlotsData
 * array unchanged to the tower model's ApplySquad and returns an empty output, with no other state
 * touched.
 */
using DalleMex.Common;
using Shared.Utils;

namespace DalleMex.Game
{
    public struct TowerFightInput : ICommandInputData
    {
        public SquadSlotData[] SquadSlotsData;

        public string GetCommandName()
        {
          return "tower:fight";
        }
    }

    public class TowerFightOutput : CommandOutputData
    {
    }

    public class TowerFightCommand : GameCommand
    {
        public TowerFightCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (TowerFightInput)actionData;
            var commandOutputData = new TowerFightOutput();

            gameContext.TowerModel.ApplySquad(commandInputData.SquadSlotsData);

            return commandOutputData;
        }
    }
}
