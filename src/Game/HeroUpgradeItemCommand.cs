/*
 * Upgrades an item a hero is wearing to its next tier. The command first finds the slot type of
 * the equipped item and the next-tier definition. It then gets the upgrade price between the two
 * definitions and looks up the item data for the next tier. If the player cannot pay, it returns
 * null, so Execute drains no events. Otherwise the old item comes off, the upgraded item goes on
 * in the same slot, and the price is paid.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct HeroUpgradeItemCommandInputData : ICommandInputData
    {
        public int ItemDefId;
        public int HeroInstId;
        public string GetCommandName()
        {
            return "hero:upgrade_item";
        }
    }
    
    public class HeroUpgradeItemCommandOutputData : CommandOutputData
    {
        public HeroUpgradeItemCommandOutputData()
        {
        }
    }

    public class HeroUpgradeItemCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            HeroUpgradeItemCommandInputData heroUpgradeItemCommandInputData =
                (HeroUpgradeItemCommandInputData) actionData;
            HeroUpgradeItemCommandOutputData commandOutputData = new HeroUpgradeItemCommandOutputData();
            
            HeroData heroData = gameContext.HeroModel.GetHeroById(heroUpgradeItemCommandInputData.HeroInstId, true);
            // The slot type is read before any change, while the original item is still equipped.
            ItemType itemType = gameContext.HeroModel.GetEquippedItemType(heroData, heroUpgradeItemCommandInputData.ItemDefId);
            ItemDefData itemDefData = gameContext.ItemModel.GetNextUpgrade(heroUpgradeItemCommandInputData.ItemDefId);
            
            // The price depends on both the current and next definition ids.
            List<Price> price = gameContext.ItemModel.GetUpgradePrice(heroUpgradeItemCommandInputData.ItemDefId, itemDefData.def_id);
            ItemData itemData = gameContext.ItemModel.GetItemsById(itemDefData.def_id);
            if (!gameContext.PriceModel.CheckAmount(price))
            {
                // This path returns null rather than an empty output. Execute therefore attaches
                // no events but still saves.
                return null;
            }
            
            // Unequipping first frees the slot for the upgraded item. The returned id is not given
            // back to the inventory here.
            gameContext.HeroModel.UnEquipItem(heroData, itemType);
            gameContext.HeroModel.EquipItem(heroData, itemData);
            gameContext.PriceModel.Pay(price);
            
            return commandOutputData;
        }

    }
}
