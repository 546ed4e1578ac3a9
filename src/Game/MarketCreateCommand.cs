/*
 * Defines the payload and command that fill a market with contents. The command looks up the
 * market definition by the numeric MarketDefId, takes its string id, and calls the markets model's
 * Refresh with it. No price is checked or paid.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct CreateMarketInput : ICommandInputData
    {
        public int MarketDefId;

        public string GetCommandName()
        {
            return "market:create";
        }
    }

    public class CreateMarketOutput : CommandOutputData
    {
    }

    public class CreateMarketCommand : GameCommand
    {
        public CreateMarketCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (CreateMarketInput)actionData;
            var outputData = new CreateMarketOutput();

            var marketDefinition = gameContext.DefinitionsModel.MarketsDefModel.GetDefinition(inputData.MarketDefId, false, true);

            // The markets model is keyed by the definition's string id, not the numeric id carried
            // in the payload.
            string defId = marketDefinition.id;

            gameContext.MarketsModel.Refresh(defId);

            return outputData;
        }
    }
}
