/*
 * Defines the paid market refresh. The command resolves the market's string id and takes the paid
 * path only when a free refresh is not available right now. On that path it gets the refresh price
 * from the markets model, checks it, pays it and refreshes. When a free refresh is due, this
 * command changes nothing.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct RefreshMarketInput : ICommandInputData
    {
        public int MarketDefId;

        public string GetCommandName()
        {
            return "market:refresh";
        }
    }

    public class RefreshMarketOutput : CommandOutputData
    {
    }

    public class RefreshMarketCommand : GameCommand
    {
        public RefreshMarketCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (RefreshMarketInput)actionData;
            var outputData = new RefreshMarketOutput();

            var marketDefinition = gameContext.DefinitionsModel.MarketsDefModel.GetDefinition(inputData.MarketDefId, false, true);

            string marketDefId = marketDefinition.id;

            bool canBeFreeRefreshed = gameContext.MarketsModel.CanBeFreeRefreshed(marketDefId);

            // The paid path runs if free refreshes are disabled for this market or its timer still
            // has seconds left. For example, CanBeFreeRefreshed true with 0 seconds left skips the
            // whole block.
            if (!canBeFreeRefreshed || gameContext.MarketsModel.SecondsToFreeRefresh(marketDefId) > 0)
            {
                Price price = gameContext.MarketsModel.GetRefreshPrice(marketDefId);

                // A failed check leaves the market as it was, and the empty output is still
                // returned.
                if (gameContext.PriceModel.CheckAmount(price))
                {
                    gameContext.PriceModel.Pay(price);
                    gameContext.MarketsModel.Refresh(marketDefId);
                }
            }

            return outputData;
        }
    }
}
