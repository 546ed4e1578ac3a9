/*
 * Buys a weapons storage expansion. When an upgrade is available and affordable, the price is paid
 * and capacity grows by the upgrade amount.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct UpgradeWeaponsStorageCommandInputData : ICommandInputData
    {
        public string GetCommandName()
        {
            return "weapons:upgrade_weapons_storage";
        }
    }

    public class UpgradeWeaponsStorageCommandOutputData : CommandOutputData
    {

    }

    public class UpgradeWeaponsStorageCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            UpgradeWeaponsStorageCommandOutputData commandData = new UpgradeWeaponsStorageCommandOutputData();

            if (gameContext.WeaponModel.CanUpgradeStorage())
            {
                int amount = gameContext.WeaponModel.GetStorageUpgradeAmount();

                List<Price> priceList = gameContext.WeaponModel.GetPriceOfStorageUpgrade();

                // Funds are checked before paying, so an unaffordable price leaves everything
                // untouched, and the output gives no sign either way.
                if (gameContext.PriceModel.CheckAmount(priceList))
                {
                    gameContext.PriceModel.Pay(priceList);

                    // Example: a capacity of 50 with an upgrade amount of 10 becomes 60.
                    gameContext.WeaponModel.SetWeaponsStorageCapacity(gameContext.WeaponModel.GetStorageCapacity() + amount);
                }
            }

            return commandData;
        }
    }
}
