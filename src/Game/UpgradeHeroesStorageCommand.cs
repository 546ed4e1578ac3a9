/*
 * Raises the heroes storage capacity. The hero model must allow an upgrade and the player must
 * afford its price. When both hold, the price is paid and the capacity grows by the model's
 * upgrade amount. Otherwise nothing changes, but an empty output is still returned.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct UpgradeHeroesStorageCommandInputData : ICommandInputData
    {
        public string GetCommandName()
        {
            return "player:upgrade_heroes_storage";
        }
    }

    public class UpgradeHeroesStorageCommandOutputData : CommandOutputData
    {
        public UpgradeHeroesStorageCommandOutputData()
        {
        }
    }

    public class UpgradeHeroesStorageCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            UpgradeHeroesStorageCommandOutputData commandOutputData = new UpgradeHeroesStorageCommandOutputData();

            if (gameContext.HeroModel.CanUpgradeStorage())
            {
                var priceOfStorageUpgrade = gameContext.HeroModel.GetPriceOfStorageUpgrade();
                if (gameContext.PriceModel.CheckAmount(priceOfStorageUpgrade))
                {
                    // Payment happens before the capacity is changed, and only after both gates
                    // pass.
                    gameContext.PriceModel.Pay(priceOfStorageUpgrade);
                    // The new capacity is the current capacity plus the upgrade amount. For
                    // example, a capacity of 50 with an upgrade amount of 10 becomes 60.
                    gameContext.HeroModel.SetHeroesStorageCapacity(gameContext.HeroModel.GetStorageCapacity()
                                                                   + gameContext.HeroModel.GetStorageUpgradeAmount());
                }
            }

            return commandOutputData;
        }
    }
}
