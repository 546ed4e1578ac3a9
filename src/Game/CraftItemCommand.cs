/*
 * Crafts items: the command asks the item model for the price of the requested amount. It pays
 * that price and adds the amount to the item's stock only when the price model's CheckAmount
 * accepts it.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class CraftItemCommand : GameCommand
    {
        public CraftItemCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (CraftItemCommandInputData) actionData;
            var commandOutputData = new CraftItemCommandOutputData();

            var price = gameContext.ItemModel.GetCraftPrice(commandInputData.ItemDefId, commandInputData.Amount);

            // When the check fails, the empty output is returned and nothing is paid or added.
            if (!gameContext.PriceModel.CheckAmount(price))
            {
                return commandOutputData;
            }
            gameContext.PriceModel.Pay(price);
            gameContext.ItemModel.AddAmount(commandInputData.ItemDefId, commandInputData.Amount);

            return commandOutputData;
        }
    }
}
