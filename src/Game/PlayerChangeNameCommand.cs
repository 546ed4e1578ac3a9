/*
 * Renames the player for a gem cost. The command builds a gem Price from
 * Constants.Instance.player_name_change_cost, and only when the price model accepts it does it pay
 * and store NewName.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ChangePlayerNameInput : ICommandInputData
    {
        public string NewName;

        public string GetCommandName()
        {
          return "player:change_name";
        }
    }

    public class ChangePlayerNameOutput : CommandOutputData
    {
    }

    public class ChangePlayerNameCommand : GameCommand
    {
        public ChangePlayerNameCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (ChangePlayerNameInput)actionData;
            var outputData = new ChangePlayerNameOutput();

            int priceAmount = Constants.Instance.player_name_change_cost;
            Price price = Price.GetGemPrice(priceAmount);

            // If the check fails the name stays unchanged, but an output object is still returned,
            // so the result alone does not show whether the rename happened.
            if (gameContext.PriceModel.CheckAmount(price))
            {
                gameContext.PriceModel.Pay(price);
                gameContext.PlayerModel.SetName(inputData.NewName);
            }

            return outputData;
        }
    }
}
