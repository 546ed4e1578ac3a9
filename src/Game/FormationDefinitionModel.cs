/*
 * Describes squad definition rows with nine slots and nine weights, and the container that holds
 * the loaded list. The flat slot_N and weight_N fields are filled from data. Parse turns them into
 * the indexed Slots and Weights lists, which stay null until Parse has run.
 */
using System;
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    [SQLite4Unity3d.Table("Campaign")]
    public class SquadDefData : Definition, IDefItem
    {
	    public string id;
	    public int def_id;
		public int weight_1;
		public int weight_2;
		public int weight_3;
		public int weight_4;
		public int weight_5;
		public int weight_6;
		public int weight_7;
		public int weight_8;
		public int weight_9;
		/// <summary>
		/// Index i of Slots and Weights describes slot i+1. After Parse, both lists hold nine
		/// entries.
		/// </summary>
		public List<HashSet<string>> Slots;
		public List<int> Weights;
		public string slot_1 = string.Empty;
		public string slot_2 = string.Empty;
		public string slot_3 = string.Empty;
		public string slot_4 = string.Empty;
		public string slot_5 = string.Empty;
		public string slot_6 = string.Empty;
		public string slot_7 = string.Empty;
		public string slot_8 = string.Empty;
		public string slot_9 = string.Empty;

        public SquadDefData()
        {
        }

        public string Id => id;
        public int DefId => def_id;

        public void Parse()
        {
            // Each slot string is turned into a set by ParseUtils.GetHashSetFromCommaString, in
            // order from slot_1 to slot_9. For example, slot_3 ends up at Slots[2] and weight_3 at
            // Weights[2]. Calling Parse again rebuilds both lists from the current field values.
            Slots = new List<HashSet<string>>{
                ParseUtils.GetHashSetFromCommaString(slot_1),
                ParseUtils.GetHashSetFromCommaString(slot_2),
                ParseUtils.GetHashSetFromCommaString(slot_3),
                ParseUtils.GetHashSetFromCommaString(slot_4),
                ParseUtils.GetHashSetFromCommaString(slot_5),
                ParseUtils.GetHashSetFromCommaString(slot_6),
                ParseUtils.GetHashSetFromCommaString(slot_7),
                ParseUtils.GetHashSetFromCommaString(slot_8),
                ParseUtils.GetHashSetFromCommaString(slot_9)
            };
            Weights = new List<int>{
                weight_1,
                weight_2,
                weight_3,
                weight_4,
                weight_5,
                weight_6,
                weight_7,
                weight_8,
                weight_9
            };
        }
    }

    [Serializable]
    public class SquadsDefData : DefData<SquadDefData>
    {
        public List<SquadDefData> Squads;

        public List<SquadDefData> Data
        {
            get { return Squads; }
            set { Squads = value; }
        }
    }
}
