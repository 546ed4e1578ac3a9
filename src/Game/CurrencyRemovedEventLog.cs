/*
 * Event log record of currency removed, holding definition id and amount, named CurrencyRemoved.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class CurrencyRemovedEventLog : IEventLog
    {
        public int DefId;
        public long Amount;

        public string EventName
        {
            get { return "CurrencyRemoved"; }
        }
    }
}
