/*
 * Defines one fight text row, read from the FightTexts table, and the container that holds the
 * loaded list. The numeric id serves as both keys, and Parse does no work.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    [SQLite4Unity3d.Table("FightTexts")]
    public class FightTextDefData : Definition, IDefItem
    {
	    public int id;
		public string text;
		public string loop;
		public bool is_left_team;
		public float duration;
		public string condition;

        public FightTextDefData()
        {

        }

        public void Parse()
        {

        }

        /// <summary>
        /// The text key is the decimal form of the numeric id, so row 12 has Id "12".
        /// </summary>
        public string Id => id.ToString();
        public int DefId => id;
    }

    [Serializable]
    public class FightTextsDefData : DefData<FightTextDefData>
    {
        public List<FightTextDefData> FightTexts;

        public List<FightTextDefData> Data
        {
            get { return FightTexts; }
            set { FightTexts = value; }
        }
    }
}
