/*
 * Equips one item on a hero by swapping it with whatever item of the same type the hero wore. The
 * old item's count goes up by one and the new item's count goes down by one. If the item or the
 * hero is not found, nothing changes and null is returned.
 */
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct EquipItemCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public int ItemDefId;
        
        public string GetCommandName()
        {
            return "hero:equip_item";
        }
    }
    
    public class EquipItemCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            EquipItemCommandInputData equipItemCommandInputData = (EquipItemCommandInputData)actionData;
            // The output stays null unless the swap happens. With a null result,
            // GameCommand.Execute attaches no events but still saves.
            CommandOutputData commandOutputData = null;

            ItemData itemData = gameContext.ItemModel.GetItemsById(equipItemCommandInputData.ItemDefId);
            HeroData heroData = gameContext.HeroModel.GetHeroById(equipItemCommandInputData.HeroInstId, true);

            if (itemData != null && heroData != null)
            {
                ItemType itemType = itemData.GetItemType();
                int itemDefId = gameContext.HeroModel.UnEquipItem(heroData, itemType);

                // A returned id of 0 means the slot was empty, so nothing is given back.
                if (itemDefId != 0)
                    gameContext.ItemModel.AddAmount(itemDefId, 1);
            
                gameContext.HeroModel.EquipItem(heroData, itemData);
                gameContext.ItemModel.AddAmount(equipItemCommandInputData.ItemDefId, -1L);
                
                commandOutputData = new CommandOutputData();
            }

            return commandOutputData;
        }
    }
}
