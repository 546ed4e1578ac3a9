/*
 * Removes all equipment from one hero through the hero model and returns an empty output.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct UnEquipAllCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public string GetCommandName()
        {
            return "hero:unequip_all";
        }
    }
    
    public class UnEquipAllItemCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            UnEquipAllCommandInputData unEquipAllCommandInputData =
                (UnEquipAllCommandInputData) actionData;
            CommandOutputData commandOutputData = new CommandOutputData();
            
            // No hero lookup or null check happens here. The instance id is handed straight to the
            // model.
            gameContext.HeroModel.UnequipAll(unEquipAllCommandInputData.HeroInstId);
            
            return commandOutputData;
        }

    }
}
