/*
 * Event log record of a loot reward granted, with type, type id, amount and level, named
 * LootRewardAdded.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class LootRewardAddedEventLog : IEventLog
    {
        public string Type;
        public int TypeId;
        public long Amount;
        public int Level;

        public string EventName
        {
            get { return "LootRewardAdded"; }
        }
    }
}
