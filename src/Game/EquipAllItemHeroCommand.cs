/*
 * Equips a hero with an optional weapon and any number of items in one command. A null WeaponId or
 * a null ItemsIds list skips that part. For the weapon, the hero's current weapon is removed, the
 * new one is set on the hero, and the weapon model records the hero as its owner. For each item,
 * the item of the same type already on the hero is taken off and its count restored by one, then
 * the new item is equipped and its count reduced by one.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct EquipAllCommandInputData : ICommandInputData
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int HeroInstId;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? WeaponId;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<int> ItemsIds;
        
        public string GetCommandName()
        {
            return "hero:auto_equip";
        }
    }
    
    public class EquipAllItemCommandOutupData : CommandOutputData
    {
        public EquipAllItemCommandOutupData()
        {
        }
    }

    public class EquipAllItemCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            EquipAllCommandInputData equipAllCommandInputData = (EquipAllCommandInputData)actionData;
            EquipAllItemCommandOutupData commandOutputData = new EquipAllItemCommandOutupData();

            // The hero is fetched once and the same HeroData is updated by every step below.
            HeroData heroData = gameContext.HeroModel.GetHeroById(equipAllCommandInputData.HeroInstId, true);

            if (equipAllCommandInputData.WeaponId != null)
            {
                // The old weapon is removed before the new one is equipped so that the hero holds
                // only one weapon.
                gameContext.HeroModel.UnEquipWeapon(heroData);
                WeaponData weaponData = gameContext.WeaponModel.GetWeaponById((int) equipAllCommandInputData.WeaponId);
                gameContext.HeroModel.EquipWeapon(heroData, weaponData);
                // The weapon model is updated separately, so both the hero and the weapon record
                // the link.
                gameContext.WeaponModel.EquipWeapon(weaponData.InstId, heroData.InstId);
            }

            if (equipAllCommandInputData.ItemsIds != null)
            {
                foreach (int itemId in equipAllCommandInputData.ItemsIds)
                {
                    ItemData itemData = gameContext.ItemModel.GetItemsById(itemId);
                    ItemType itemType = itemData.GetItemType();
                    // UnEquipItem returns the id of the item that filled that type's slot, or 0
                    // when the slot was empty.
                    int equippedItemId = gameContext.HeroModel.UnEquipItem(heroData, itemType);

                    // For example, if the slot held item 301, item 301 gains 1. The newly equipped
                    // item's def_id then loses 1, so the inventory count stays balanced.
                    if (equippedItemId != 0)
                        gameContext.ItemModel.AddAmount(equippedItemId, 1);
                    
                    gameContext.HeroModel.EquipItem(heroData, itemData);
                    gameContext.ItemModel.AddAmount(itemData.def_id, -1L);
                }
            }

            return commandOutputData;
        }
    }
}
