/*
 * Event log record of currency gained, holding definition id and amount, named CurrencyAdded.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class CurrencyAddedEventLog : IEventLog
    {
        public int DefId;
        public long Amount;

        public string EventName
        {
            get { return "CurrencyAdded"; }
        }
    }
}
