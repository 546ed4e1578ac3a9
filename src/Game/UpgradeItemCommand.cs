/*
 * Upgrades one item into its next upgrade. When at least one is owned, the command asks the item
 * model for the next upgrade and its price. If the price model accepts that price, it pays,
 * removes one of the current item and adds one of the upgrade. The output stays null unless the
 * upgrade happens, so a non-null result means success.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct UpgradeItemCommandInputData : ICommandInputData
    {
        public int ItemDefId;

        public string GetCommandName()
        {
            return "item:upgrade";
        }
    }

    public class UpgradeItemCommandOutputData : CommandOutputData
    {
    }

    public class UpgradeItemCommand : GameCommand
    {
        public UpgradeItemCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (UpgradeItemCommandInputData)actionData;
            UpgradeItemCommandOutputData commandOutputData = null;
            var itemData = gameContext.ItemModel.GetItemsById(commandInputData.ItemDefId);
            long itemAmount = itemData.GetAmount();

            // With zero owned, every step is skipped and null is returned.
            if (itemAmount > 0)
            {
                var nextUpgrade = gameContext.ItemModel.GetNextUpgrade(itemData.def_id);
                var price = gameContext.ItemModel.GetUpgradePrice(itemData.def_id, nextUpgrade.def_id);
                if (!gameContext.PriceModel.CheckAmount(price))
                {
                    // A failed price check also returns null, before anything is paid or moved.
                    return commandOutputData;
                }

                commandOutputData = new UpgradeItemCommandOutputData();
                gameContext.PriceModel.Pay(price);
                // Exactly one unit is converted per call, however many are owned.
                gameContext.ItemModel.AddAmount(commandInputData.ItemDefId, -1);
                gameContext.ItemModel.AddAmount(nextUpgrade.def_id, 1);
            }

            return commandOutputData;
        }
    }
}
