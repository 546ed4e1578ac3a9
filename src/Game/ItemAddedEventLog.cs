/*
 * Event log record of items gained, holding definition id and amount, named ItemAdded.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class ItemAddedEventLog : IEventLog
    {
        public int DefId;
        public long Amount;

        public string EventName
        {
            get { return "ItemAdded"; }
        }
    }
}
