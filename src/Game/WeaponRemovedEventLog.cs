/*
 * Event log record of a weapon removed, with instance and definition ids, named WeaponRemoved.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class WeaponRemovedEventLog : IEventLog
    {
        public int InstId;
        public int DefId;
        
        public string EventName
        {
            get { return "WeaponRemoved"; }
        }
    }
}
