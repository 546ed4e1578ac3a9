/*
 * Event log record of a hero gained, with instance and definition ids, named HeroAdded.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public class HeroAddedEventLog : IEventLog
    {
        public int InstId;
        public int DefId;

        public string EventName
        {
            get { return "HeroAdded"; }
        }
    }
}
