/*
 * Defines the payload and command for disassembling items. The command gets the rewards the item
 * model returns for the item id and amount, adds them once through the rewards model, then lowers
 * the item's stock by that amount.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct DisassembleItemCommandInputData : ICommandInputData
    {
        public int ItemDefId;
        public long Amount;

        public string GetCommandName()
        {
          return "item:disassemble";
        }
    }

    public class DisassembleItemCommandOutputData : CommandOutputData
    {
    }

    public class DisassembleItemCommand : GameCommand
    {
        public DisassembleItemCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (DisassembleItemCommandInputData)actionData;
            var commandOutputData = new DisassembleItemCommandOutputData();

            List<Reward> rewards = gameContext.ItemModel.GetDissasembleRewards(commandInputData.ItemDefId, commandInputData.Amount);
            // The multiplier 1 adds the rewards exactly as the item model returned them.
            gameContext.RewardsModel.Add(rewards, 1);

            // Negating Amount turns AddAmount into a removal, so an Amount of 3 lowers the stock
            // by 3.
            gameContext.ItemModel.AddAmount(commandInputData.ItemDefId, -commandInputData.Amount);

            return commandOutputData;
        }
    }
}
