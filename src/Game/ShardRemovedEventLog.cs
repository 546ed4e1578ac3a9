/*
 * Event log record of shards removed, holding definition id and amount, named ShardRemoved.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class ShardRemovedEventLog : IEventLog
    {
        public int DefId;
        public long Amount;

        public string EventName
        {
            get { return "ShardRemoved"; }
        }
    }
}
