/*
 * Defines one buff definition row and the struct that wraps a list of them. Parse turns the
 * comma-separated tags string into the Tags set. Id and DefId expose the row's own id and def_id
 * values.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.FightCore;

namespace DalleMex.Game
{
	[Serializable]
	public class BuffDefData: Definition, IDefItem
	{
		public string id;
		public int def_id;
		public string type = string.Empty;
		public string stat = string.Empty;
		public string code;
		public string tags;
		public string icon = string.Empty;
		public bool is_cc;
		public bool is_positive;
		public bool dispellable;
		public string stack_type = string.Empty;
		public int stack_limit;
		public string tooltip = string.Empty;
		
		public void Parse()
		{
			// When tags is null or empty, Parse leaves Tags null rather than setting an empty set,
			// so callers must check for null.
			if (!string.IsNullOrEmpty(tags))
			{
				Tags = ParseUtils.GetHashSetFromCommaString(tags);
			}
		}		
		public HashSet<string> Tags { get; private set;}
		public string Id { get { return id; } }
        public int DefId => def_id;
	}
	
	[Serializable]
	public struct BuffsDefData: DefData<BuffDefData>
	{
		public List<BuffDefData> Buffs;

		public List<BuffDefData> Data
		{
			get { return Buffs; }
			set { Buffs = value; }
		}
	}
}
