/*
 * Holds one disassemble bonus row per star count, giving a numeric currency id and an amount,
 * together with a class wrapping the list of rows. Parse does nothing.
 */
using System;
using SQLite4Unity3d;
using DalleMex.CatsApplication;
using DalleMex.Common;
using System.Collections.Generic;

namespace DalleMex.Game
{
	[Serializable, Table ("hero_disassemble_bonus")]
	public class HeroDissasembleBonusDefinition : Definition
	 , IDefItem	{

		/// <summary>
		/// stars is the table's primary key and also supplies Id, as a string, and DefId.
		/// </summary>
		[PrimaryKey]
        public int stars { get; set; }
        public int currency_id { get; set; }
        public int currency_amount { get; set; }

		public void Parse() {

		}

		public string Id { get { return stars.ToString(); } }
        public int DefId => stars;
	}

    public class HeroDissasembleBonusDefinitions : DefData<HeroDissasembleBonusDefinition>
    {
        public List<HeroDissasembleBonusDefinition> Data { get; set; }
    }
}
