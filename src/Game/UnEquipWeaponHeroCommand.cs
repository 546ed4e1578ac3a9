/*
 * Removes the weapon from a hero. It returns null when the hero is not found, and an empty output
 * otherwise.
 */
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct UnEquipWeaponCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public string GetCommandName()
        {
            return "hero:unequip_weapon";
        }
    }
    
    public class UnEquipWeaponCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            UnEquipWeaponCommandInputData unEquipWeaponCommandInputData =
                (UnEquipWeaponCommandInputData) actionData;
            HeroData heroData = gameContext.HeroModel.GetHeroById(unEquipWeaponCommandInputData.HeroInstId, true);
            
            if (heroData == null)
                return null;

            // Only the hero side is changed here. The weapon model is not updated.
            gameContext.HeroModel.UnEquipWeapon(heroData);
            return new CommandOutputData();
        }
    }
}
