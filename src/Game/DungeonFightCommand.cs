/*
 * Handles a dungeon fight request by applying the chosen squad slots to the dungeon model. It
 * returns an empty output and changes no other state.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct DungeonFightInput : ICommandInputData
    {
        public SquadSlotData[] SquadSlotsData;
        public int FightCount;
        public int StageDefId;
        public string GetCommandName()
        {
            return "dungeon:fight";
        }
    }
    
    public class DungeonFightOutput : CommandOutputData
    {
        public DungeonFightOutput()
        {
        }
    }
    
	public class DungeonFightCommand : GameCommand {
		public override ICommandOutputData  ExecuteInputData(GameContext gameContext, ICommandInputData actionData) {
			
			DungeonFightInput dungeonFightInput = (DungeonFightInput)actionData;
			DungeonFightOutput commandOutputData = new DungeonFightOutput();

			// Only the squad slots from the input reach the model.
			gameContext.DungeonModel.ApplySquad(dungeonFightInput.SquadSlotsData);
		
			return commandOutputData;
		}

	}
}
