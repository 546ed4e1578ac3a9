/*
 * Holds one hero disassemble row per level, with the level alone as key, Id and DefId, and a class
 * wrapping the list of rows.
 */
using System;
using SQLite4Unity3d;
using DalleMex.CatsApplication;
using DalleMex.Common;
using System.Collections.Generic;

namespace DalleMex.Game
{
	[Serializable, Table ("hero_disassemble")]
	public class HeroDissasembleDefinition : Definition
	 , IDefItem	{

		/// <summary>
		/// level is the table's primary key and the only column.
		/// </summary>
		[PrimaryKey]
        public int level { get; set; }

		public void Parse() {

		}

		public string Id { get { return level.ToString(); } }
        public int DefId => level;
	}

    public class HeroDissasembleDefinitions : DefData<HeroDissasembleDefinition>
    {
        public List<HeroDissasembleDefinition> Data { get; set; }
    }
}
