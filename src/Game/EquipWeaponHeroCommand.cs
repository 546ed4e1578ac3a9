/*
 * Puts a weapon on a hero in place of the current one. The hero's weapon is removed, the new
 * weapon is set on the hero, and the weapon model records which hero holds it. Both the weapon and
 * the hero must be found, since their fields are read directly.
 */
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct EquipWeaponCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public int WeaponInstId;
        
        public string GetCommandName()
        {
            return "hero:equip_weapon";
        }
    }
    
    public class EquipWeaponCommandOutupData : CommandOutputData
    {
        public EquipWeaponCommandOutupData()
        {
        }
    }

    public class EquipWeaponCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            EquipWeaponCommandInputData equipWeaponCommandInputData = (EquipWeaponCommandInputData)actionData;
            EquipWeaponCommandOutupData commandOutputData = new EquipWeaponCommandOutupData();
            
            WeaponData weaponData = gameContext.WeaponModel.GetWeaponById(equipWeaponCommandInputData.WeaponInstId);
            HeroData heroData = gameContext.HeroModel.GetHeroById(equipWeaponCommandInputData.HeroInstId, true);
            
            gameContext.HeroModel.UnEquipWeapon(heroData);
            gameContext.HeroModel.EquipWeapon(heroData, weaponData);
            // This is the weapon-side record of the link set on the hero in the line above.
            gameContext.WeaponModel.EquipWeapon(weaponData.InstId, heroData.InstId);

            return commandOutputData;
        }
    }
}
