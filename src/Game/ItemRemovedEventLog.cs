/*
 * Event log record of items removed, holding definition id and amount, named ItemRemoved.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class ItemRemovedEventLog : IEventLog
    {
        public int DefId;
        public long Amount;
        
        public string EventName
        {
            get { return "ItemRemoved"; }
        }
    }
}
