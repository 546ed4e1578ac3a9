/*
 * Defines the payload and command for claiming a payment. The command hands PaymentId and
 * ProductId to the products model's ClaimReward and returns an empty output.
 */
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
  public struct ClaimPaymentCommandInputData : ICommandInputData
  {
    /// <summary>
    /// JsonIgnore leaves ProductId out of the serialized payload, so only PaymentId is written. The
    /// command still passes ProductId on, so it must be set in memory.
    /// </summary>
    [JsonIgnore] public string ProductId;

    public int PaymentId;
    public string GetCommandName()
    {
      return "payments:claim";
    }
  }

  public class ClaimPaymentCommandOutputData : CommandOutputData
  {
  }

  public class ClaimPaymentCommand : GameCommand
  {
    public ClaimPaymentCommand()
    {
    }

    public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
    {
      var commandInputData = (ClaimPaymentCommandInputData)actionData;
      var commandOutputData = new ClaimPaymentCommandOutputData();
      gameContext.ProductsModel.ClaimReward(commandInputData.PaymentId, commandInputData.ProductId);
      return commandOutputData;
    }
  }
}
