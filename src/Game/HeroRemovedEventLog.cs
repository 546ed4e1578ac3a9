/*
 * Event log record of a hero removed, with instance and definition ids, named HeroRemoved.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class HeroRemovedEventLog : IEventLog
    {
        public int InstId;
        public int DefId;
        
        public string EventName
        {
            get { return "HeroRemoved"; }
        }
    }
}
