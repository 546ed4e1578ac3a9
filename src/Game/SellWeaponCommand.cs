/*
 * Sells a weapon by instance id. If the weapon exists and is not equipped, it is removed and its
 * sell rewards are granted, and success reports whether that happened.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct SellWeaponCommandInputData : ICommandInputData
    {
        public int WeaponInstId;
        
        public string GetCommandName()
        {
            return "weapon:sell";
        }
    }

    public class SellWeaponCommandOutputData : CommandOutputData
    {
        public bool success;
    }

    public class SellWeaponCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            SellWeaponCommandInputData data = (SellWeaponCommandInputData)actionData;

            SellWeaponCommandOutputData commandData = new SellWeaponCommandOutputData();

            WeaponData weaponData = gameContext.WeaponModel.GetWeaponById(data.WeaponInstId);
            // An empty or equipped weapon changes nothing and leaves success at its default of
            // false.
            if (!weaponData.IsEmpty() && !weaponData.IsEquipped())
            {
                gameContext.WeaponModel.RemoveWeapon(data.WeaponInstId);

                // Rewards come from the weaponData fetched before the removal, not from a fresh
                // lookup.
                List<Reward> rewards = weaponData.GetSellRewards(gameContext.RewardsModel);

                gameContext.RewardsModel.Add(rewards, 1);

                commandData.success = true;
            }

            return commandData;
        }
    }
}
