/*
 * Holds one disassemble reward row per level, with up to three currency id and amount pairs, and a
 * struct wrapping the list of rows. Parse does nothing, and the level serves as both Id and DefId.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.FightCore;
using SQLite4Unity3d;
using UnityEngine;


namespace DalleMex.Game
{
	
	[Serializable, Table("DisassembleReward")]
    public class DisassembleRewardDefData: Definition, IDefItem
    {
		public int level = 0;
		
		
		/// <summary>
		/// Each numbered currency id goes with the amount of the same number; an unused slot keeps
		/// an empty id and zero.
		/// </summary>
		public string currency_1_id = string.Empty;
		public int currency_1_amount =0;
		
		public string currency_2_id = string.Empty;
		public int currency_2_amount =0;
		
		public string currency_3_id = string.Empty;
		public int currency_3_amount =0;
		
		public void Parse()
		{
			
		}
		
		public string Id { get { return level.ToString(); } }
        public int DefId => level;
	}

	public struct DisassembleRewardsDefData: DefData<DisassembleRewardDefData>
	{
		public List<DisassembleRewardDefData> DisassembleReward;

		/// <summary>
		/// Data reads and writes the DisassembleReward field directly, so both names refer to the
		/// same list.
		/// </summary>
		public List<DisassembleRewardDefData> Data
		{
			get { return DisassembleReward; }
			set { DisassembleReward = value; }
		}
	}
}
