/*
 * Event log record of shards gained, holding definition id and amount, named ShardAdded.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class ShardAddedEventLog : IEventLog
    {
        public int DefId;
        public long Amount;

        public string EventName
        {
            get { return "ShardAdded"; }
        }
    }
}
