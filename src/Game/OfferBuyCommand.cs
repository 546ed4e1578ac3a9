/*
 * Buys an offer. The command resolves the offer's string id and gets its price from the offers
 * model. When the price model accepts the price, it grants the offer's reward once and then pays.
 * A reward whose TypeId is gold, hero stone or prestige first has its amount replaced by the value
 * from CurrencyShopBetaAmount.GetBetaAmount.
 */
using DalleMex.Common;
using Utils;

namespace DalleMex.Game
{
    public struct GiveOfferRewardsCommandInputData : ICommandInputData
    {
        public int OfferDefId;

        public string GetCommandName()
        {
            return "offer:buy";
        }
    }

    public class GiveOfferRewardsCommandOutputData : CommandOutputData
    {
    }

    public class OfferBuyCommand : GameCommand
    {
        public OfferBuyCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (GiveOfferRewardsCommandInputData)actionData;
            var outputData = new GiveOfferRewardsCommandOutputData();
            var offerDefinition = gameContext.DefinitionsModel.OffersDefModel.GetDefinition(commandInputData.OfferDefId, false, true);

            string offerDefId = offerDefinition.id;

            Price offerPrice = gameContext.OffersModel.GetOfferPrice(offerDefId);

            if (gameContext.PriceModel.CheckAmount(offerPrice))
            {
                var offerReward = gameContext.OffersModel.GetOfferReward(offerDefId);

                // Only these three currency ids are recalculated. Any other reward keeps the
                // amount the offers model returned.
                if (offerReward.TypeId == (int) GameCurrency.Gold ||
                    offerReward.TypeId == (int) GameCurrency.HeroStone ||
                    offerReward.TypeId == (int) GameCurrency.Prestige)
                {
                    offerReward.Amount = CurrencyShopBetaAmount.GetBetaAmount(offerReward.TypeId, offerReward.Amount, gameContext);
                }

                // The reward is added before Pay is called, and both happen only inside the
                // successful check.
                gameContext.RewardsModel.Add(offerReward, 1);
                gameContext.PriceModel.Pay(offerPrice);
            }
            return outputData;
        }
    }
}
