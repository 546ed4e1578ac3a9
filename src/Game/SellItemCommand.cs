/*
 * Sells items for currency. The command reads the owned amount, and only when it covers the
 * requested Amount does it remove that many and credit each sell reward's currency multiplied by
 * Amount.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct SellItemCommandInputData : ICommandInputData
    {
        public int ItemDefId;
        public long Amount;

        public string GetCommandName()
        {
          return "item:sell";
        }
    }

    public class SellItemCommandOutputData : CommandOutputData
    {
    }

    public class SellItemCommand : GameCommand
    {
        public SellItemCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (SellItemCommandInputData)actionData;
            var commandOutputData = new SellItemCommandOutputData();
            var itemData = gameContext.ItemModel.GetItemsById(commandInputData.ItemDefId);

            long itemAmount = itemData.GetAmount();

            // Selling exactly what is owned is allowed, but owning 5 and asking for 6 does nothing
            // and still returns the empty output.
            if (itemAmount >= commandInputData.Amount)
            {
                gameContext.ItemModel.AddAmount(commandInputData.ItemDefId, -commandInputData.Amount);
                // The sell rewards are read from itemData after the stock has been lowered.
                List<Reward> sellRewards = itemData.GetSellRewards(gameContext.RewardsModel);
                foreach (Reward reward in sellRewards)
                {
                    // Rewards are per unit: a reward of 10 with Amount 3 credits 30 of that
                    // currency id.
                    gameContext.CurrencyModel.CurrencyAdd(reward.TypeId, reward.Amount * commandInputData.Amount);
                }
            }

            return commandOutputData;
        }
    }
}
