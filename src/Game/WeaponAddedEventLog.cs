/*
 * Event log record of a weapon gained, with instance and definition ids, named WeaponAdded.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class WeaponAddedEventLog : IEventLog
    {
        public int InstId;
        public int DefId;

        public string EventName
        {
            get { return "WeaponAdded"; }
        }
    }
}
