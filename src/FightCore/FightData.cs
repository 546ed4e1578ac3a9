/*
 * Holds the serialisable setup of a fight, such as seed, rosters, buffs, element bonuses, time
 * limit and stage width, together with the result fields that Fight writes while running. Equals
 * compares Id, Seed and the result fields, then the UnitsAfterFight entries in order.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore{
    
    [Serializable]
    public class FightData {

        public string Id;
        public int Seed;

        public readonly List<UnitData> Team0 = new List<UnitData>();
        public readonly List<UnitData> Team1 = new List<UnitData>();

        public int KillMarkDuration = 1000;
        public int Lines = 3;

        public long GettingHitEnergyGain;
        public long StartingEnergy;

        // Buffs
        public readonly List<BuffData> BuffDatas = new List<BuffData>();
        
        // ElementBonus
        public Dictionary<string, Dictionary<string, float>> ElementBonuses = new Dictionary<string, Dictionary<string, float>>();
        
        // Time
        public int TimeLeftTotalMiliSec = 90000; 
        /// <summary>
        /// Set to TimeLeftTotalMiliSec by the Fight constructor and reduced by deltaTime on each
        /// Update.
        /// </summary>
        public double TimeLeftMiliSec;
        /// <summary>
        /// Halved with integer division into each unit's Mover.HalfStageWidth.
        /// </summary>
        public int StageWidth = 120000;

        /// <summary>
        /// Multiplied by 1000 to give the delay before team sizes are checked after a death or
        /// Special skill.
        /// </summary>
        public double FightEndLastSkillDelay;
        
        // Output data
        public bool CalculateFailed = false;
        /// <summary>
        /// Past 100000, Fight.Calculate stops and sets CalculateFailed.
        /// </summary>
        public int UpdateCount = 0;
        public double Duration = 0;
        /// <summary>
        /// Filled in the order units are added, Team0 first; Fight never removes dead units from
        /// it.
        /// </summary>
        public readonly List<Unit> UnitsAfterFight = new List<Unit>();
        public bool IsFinished;
        public bool IsWon;
        public readonly List<string> Logs = new List<string>();

        public override bool Equals(object obj)
        {
	        if (obj == null || !(obj is FightData)) {
		        return false;
	        }

	        var other = (FightData)obj;

	        if (Id != other.Id) {
		        return false;
	        }

	        if (Seed != other.Seed) {
		        return false;
	        }
	        
	        if (UpdateCount != other.UpdateCount) {
		        return false;
	        }

	        if (IsFinished != other.IsFinished) {
		        return false;
	        }

	        if (IsWon != other.IsWon) {
		        return false;
	        }

	        var count = UnitsAfterFight.Count;

	        if (count != other.UnitsAfterFight.Count) {
		        return false;
	        }

	        for (int i = 0; i < count; i++) {
		        // Entries are compared pairwise in order with Unit's != operator.
		        if (UnitsAfterFight[i] != other.UnitsAfterFight[i]) {
			        return false;
		        }
	        }
	        
	        return true;
        }

        public override int GetHashCode()
        {
	        return base.GetHashCode();
        }

	    public override string ToString() {
		    return string.Format("[FightData Id:{0}, Seed:{1}, Lines:{2}, GettingHitEnergyGain:{3}, StartingEnergy:{4}, StageWidth:{5}]", Id, Seed, Lines, GettingHitEnergyGain, StartingEnergy, StageWidth);
	    }
    }
}
