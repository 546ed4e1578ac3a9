/*
 * Holds dungeon schedule rows and picks the one that is running at a given moment. Parse turns
 * each row's text fields into an element enum, two arrays of weekday names for even and odd weeks,
 * and start and end dates read from year-month-day strings. GetCurrent keeps the rows whose date
 * range includes now and whose day list for the current week parity contains the given day, then
 * returns the one with the highest priority, or null if none match.
 */
using System;
using System.Collections.Generic;

using DalleMex.CatsApplication;
using DalleMex.FightCore;
using SQLite4Unity3d;

namespace DalleMex.Game
{
    [Serializable]
    [TableAttribute("DungeonTimes")]
    public class DungeonTimeDefData : Definition, IDefItem
    {
        public string id = string.Empty;
        public int def_id = 0;
        public string element  = string.Empty;
        public string name = string.Empty;
        public int priority = 0;
        /// <summary>
        /// Comma-separated day names; IsActiveNow compares them to the day argument of GetCurrent
        /// by exact, case-sensitive string equality.
        /// </summary>
        public string start_day_even = string.Empty;
        public string start_day_odd = string.Empty;
        /// <summary>
        /// Parsed as three dash-separated integers, year then month then day; fewer parts or a
        /// non-numeric part makes Parse throw.
        /// </summary>
        public string visible_from = string.Empty;
        public string visible_to = string.Empty;

        public ElementType ElementType;
        public string[] StartDaysEven;
        public string[] StartDaysOdd;
        public DateTime StartDate;
        public DateTime EndDate;

        public string Id
        {
            get { return id; }
        }

        public int DefId
        {
            get {  return def_id; }
        }

        public void Parse()
        {
            ElementType = FightUtils.ToEnum<ElementType>(element);

            StartDaysEven = ParseUtils.GetArrayFromCommaString(start_day_even);
            StartDaysOdd = ParseUtils.GetArrayFromCommaString(start_day_odd);

            // The parsed date has no time part, so StartDate is midnight at the start of that day.
            string[] dateSplit = visible_from.Split('-');
            int year = int.Parse(dateSplit[0]);
            int month = int.Parse(dateSplit[1]);
            int day = int.Parse(dateSplit[2]);
            StartDate = new DateTime(year, month, day);

            // EndDate is also midnight, so any moment after midnight on the visible_to day is
            // already past EndDate in IsActiveNow.
            dateSplit = visible_to.Split('-');
            year = int.Parse(dateSplit[0]);
            month = int.Parse(dateSplit[1]);
            day = int.Parse(dateSplit[2]);
            EndDate = new DateTime(year, month, day);
        }
    }

    [Serializable]
    public class DungeonTimesDefData : DefData<DungeonTimeDefData>
    {
        public List<DungeonTimeDefData> DungeonTimes;

        public List<DungeonTimeDefData> Data
        {
            get { return DungeonTimes; }
            set { DungeonTimes = value; }
        }
    }

    public class DungeonTimesDefModel : DefModel<DungeonTimesDefData, DungeonTimeDefData>
    {
        public DungeonTimesDefModel()
        {
        }

        public DungeonTimeDefData GetCurrent(bool isEvenWeek, string day, DateTime now)
        {
            List<DungeonTimeDefData> currents = new List<DungeonTimeDefData>();

            List<DungeonTimeDefData> datas = GetDefinitions();
            foreach (DungeonTimeDefData def in datas)
            { 
                if (IsActiveNow(def, isEvenWeek, day, now))
                {
                    currents.Add(def);
                }
            }

            // Starting at -1 lets a row with priority 0 win, while a row with negative priority
            // never wins; because the test is strictly greater, ties keep the first match, so
            // priorities 2, 5, 5 select the first row with 5.
            DungeonTimeDefData current = null;
            int priority = -1;
            foreach (DungeonTimeDefData time in currents)
            {
                if (time.priority > priority)
                {
                    priority = time.priority;
                    current = time;
                }
            }

            return current;
        }

        private bool IsActiveNow(DungeonTimeDefData def, bool isEvenWeek, string day, DateTime now)
        {   
            // Both bounds are inclusive: a now equal to StartDate or EndDate still passes this
            // check.
            if(def.StartDate > now || def.EndDate < now)
            {
                return false;
            }

            List<string> start_days = new List<string>();
            // Even weeks use the days from start_day_even, and odd weeks use the days from
            // start_day_odd.
            start_days.AddRange(isEvenWeek ? def.StartDaysEven : def.StartDaysOdd);
            int dayId = start_days.IndexOf(day);

            if (dayId >= 0)
            {
                return true;
            }

            return false;
        }
    }
}
