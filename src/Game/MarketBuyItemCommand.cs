/*
 * Buys one market entry. The command loads the entry's definition and builds a Price from its
 * price_type, price_id and price_amount. When the price model accepts that price, it pays, marks
 * the entry bought in the markets model and grants the entry's item as a single reward. If the
 * check fails it returns null rather than an output object.
 */
using DalleMex.Common;
using Shared.Utils;

namespace DalleMex.Game
{
    public struct BuyMarketItemInput : ICommandInputData
    {
        public int MarketDefId;
        public int MarketItemDefId;

        public string GetCommandName()
        {
            return "market:buy_item";
        }
    }

    public class BuyMarketItemCommand : GameCommand
    {
        public BuyMarketItemCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (BuyMarketItemInput)actionData;
            CommandOutputData outputData = null;
            var marketItemDefData = gameContext.DefinitionsModel.MarketRewardsDefModel.GetDefinition(inputData.MarketItemDefId, false, true);

            int priceAmount = marketItemDefData.price_amount;

            string priceType = marketItemDefData.price_type;

            string priceId = marketItemDefData.price_id;

            // price_type is parsed to PriceType twice: once here to resolve the numeric price id
            // from price_id, and once below to build the Price.
            int priceDefId = gameContext.PriceModel.GetPriceDefId(priceType.ToEnum<PriceType>(), priceId);

            Price buyPrice = Price.GetPrice(priceType.ToEnum<PriceType>(), priceDefId, priceAmount);


            if (gameContext.PriceModel.CheckAmount(buyPrice))
            {
                gameContext.PriceModel.Pay(buyPrice);
                // The markets model is told which market and which entry were bought, both taken
                // from the entry definition rather than the payload.
                gameContext.MarketsModel.BuyItem(marketItemDefData.market_id, marketItemDefData.id);
                var reward = new Reward();
                reward.RewardType = marketItemDefData.item_type.ToEnum<RewardType>();
                reward.Amount = marketItemDefData.item_amount;
                // RewardType must be set first because it is passed in to resolve the numeric
                // reward id from the string item_id.
                reward.TypeId = gameContext.RewardsModel.GetRewardDefId(reward.RewardType, marketItemDefData.item_id);
                // The multiplier 1 grants item_amount unchanged.
                gameContext.RewardsModel.Add(reward, 1);
                outputData = new CommandOutputData();
            }

            return outputData;
        }
    }
}
