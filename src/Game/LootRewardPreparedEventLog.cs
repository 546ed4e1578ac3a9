/*
 * Event log record of prepared loot with type, type id, amount and level; its event name is
 * StageLootPrepared.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class LootRewardPreparedEventLog : IEventLog
    {
        public string Type;
        public int TypeId;
        public long Amount;
        public int Level;

        public string EventName
        {
            get { return "StageLootPrepared"; }
        }
    }

}
