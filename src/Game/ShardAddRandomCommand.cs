/*
 * Defines a payload with no fields and a command that grants 100 of one shard picked at random
 * from all shard definitions.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct AddRandomShardCommandInputData : ICommandInputData
    {
        public string GetCommandName()
        {
          return "shard:add_random_shard";
        }
    }

    public class AddRandomShardCommandOutputData : CommandOutputData
    {
    }

    public class AddRandomShardCommand : GameCommand
    {
        public AddRandomShardCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandOutputData = new AddRandomShardCommandOutputData();

            var shardDefDatas = gameContext.DefinitionsModel.ShardsDefModel.GetDefinitions();

            // Integer Random.Range excludes the upper bound, so the index runs from 0 to Count
            // minus 1; four definitions give 0 to 3. An empty list makes Range return 0, and the
            // lookup at that index fails.
            int randomIndex = UnityEngine.Random.Range(0, shardDefDatas.Count);
            var shardDefData = shardDefDatas[randomIndex];
            gameContext.ShardModel.AddAmount(shardDefData.def_id, 100);

            return commandOutputData;
        }
    }
}
