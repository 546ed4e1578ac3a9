/*
 * Takes one item off a hero. The slot to clear is found from the type of the item named in the
 * input. An output is returned only when the hero and item are found and the slot actually held
 * something; otherwise null is returned.
 */
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct UnEquipItemCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public int ItemDefId;
        
        public string GetCommandName()
        {
            return "hero:unequip_item";
        }
    }
    
    public class UnEquipItemCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            UnEquipItemCommandInputData unEquipItemCommandInputData = (UnEquipItemCommandInputData)actionData;
            CommandOutputData commandOutputData = null;
            HeroData heroData = gameContext.HeroModel.GetHeroById(unEquipItemCommandInputData.HeroInstId, true);
            ItemData itemData = gameContext.ItemModel.GetItemsById(unEquipItemCommandInputData.ItemDefId);

            if (heroData != null && itemData != null)
            {
                // The slot is cleared by item type, so whatever item of that type the hero wore
                // comes off, and its id is returned.
                int equippedItemId = gameContext.HeroModel.UnEquipItem(heroData, itemData.GetItemType());

                // A result of 0 means the slot was empty. The output then stays null and Execute
                // attaches no events.
                if (equippedItemId != 0)
                {
                    gameContext.ItemModel.AddAmount(equippedItemId, 1);

                    commandOutputData = new CommandOutputData();
                }
            }

            return commandOutputData;
        }

    }
}
