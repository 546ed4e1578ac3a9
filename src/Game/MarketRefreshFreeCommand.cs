/*
 * Defines the free market refresh, the mirror image of the paid one. The command refreshes only
 * when the market allows free refreshes and its timer has run out, and it charges nothing.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct RefreshMarketFreeInput : ICommandInputData
    {
        public int MarketDefId;

        public string GetCommandName()
        {
            return "market:refresh_free";
        }
    }

    public class RefreshMarketFreeOutput : CommandOutputData
    {
    }

    public class RefreshMarketFreeCommand : GameCommand
    {
        public RefreshMarketFreeCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (RefreshMarketFreeInput)actionData;
            var outputData = new RefreshMarketFreeOutput();

            var marketDefinition = gameContext.DefinitionsModel.MarketsDefModel.GetDefinition(inputData.MarketDefId, false, true);

            string marketDefId = marketDefinition.id;

            bool canBeFreeRefreshed = gameContext.MarketsModel.CanBeFreeRefreshed(marketDefId);

            // Both conditions must hold. With 30 seconds left, or with free refreshes disabled,
            // nothing happens and the empty output is returned.
            if (canBeFreeRefreshed && gameContext.MarketsModel.SecondsToFreeRefresh(marketDefId) <= 0)
            {
                // The timer is restarted before the refresh, so the wait for the next free refresh
                // counts from this use.
                gameContext.MarketsModel.RestartFreeRefreshTimer(marketDefId);
                gameContext.MarketsModel.Refresh(marketDefId);
            }

            return outputData;
        }
    }
}
