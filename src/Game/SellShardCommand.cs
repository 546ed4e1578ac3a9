/*
 * Sells shards for currency, following the same shape as item selling. The command reads the owned
 * shard count and, only when it is at least Amount, removes that many. It then credits each of the
 * shard's sell rewards, scaled by Amount, through the currency model.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct SellShardCommandInputData : ICommandInputData
    {
        public int ShardDefId;
        public long Amount;

        public string GetCommandName()
        {
          return "shard:sell";
        }
    }

    public class SellShardCommandOutputData : CommandOutputData
    {
    }

    public class SellShardCommand : GameCommand
    {
        public SellShardCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (SellShardCommandInputData)actionData;
            var commandOutputData = new SellShardCommandOutputData();
            var shardData = gameContext.ShardModel.GetShardById(commandInputData.ShardDefId);

            long shardAmount = shardData.GetAmount();

            // The comparison is inclusive: owning 4 and selling 4 succeeds, while owning 4 and
            // selling 5 changes nothing.
            if (shardAmount >= commandInputData.Amount)
            {
                gameContext.ShardModel.AddAmount(commandInputData.ShardDefId, -commandInputData.Amount);
                // The shard's sell rewards are taken from shardData after its amount has been
                // reduced.
                List<Reward> sellRewards = shardData.GetSellRewards(gameContext.RewardsModel);
                foreach (Reward reward in sellRewards)
                {
                    // Each reward amount is multiplied by the count sold, so a reward of 25 with
                    // Amount 2 credits 50.
                    gameContext.CurrencyModel.CurrencyAdd(reward.TypeId, reward.Amount * commandInputData.Amount);
                }
            }

            return commandOutputData;
        }
    }
}
