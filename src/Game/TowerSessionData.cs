/*
 * Saved tower progress: the highest stage, the squad slots, a beaten flag and pending rewards.
 */
using DalleMex.CatsApplication;
using System;
using System.Collections.Generic;

namespace DalleMex.Game
{
    [Serializable]
    public class TowerSessionData : ISessionData
    {
        public string Key
        {
            get { return "Tower"; }
        }
        /// <summary>
        /// A fresh session starts at stage 1.
        /// </summary>
        public int MaxStage = 1;
        public List<SquadSlotData> SquadSlots;
        public bool IsStageBeaten;
        public List<Reward> Rewards;

        public TowerSessionData()
        {
            CreateSquad();
            Rewards = new List<Reward>();
        }

        /// <summary>
        /// Replaces SquadSlots with an empty list; TowerSessionModel calls it whenever the list is
        /// null.
        /// </summary>
        public void CreateSquad()
        {
            SquadSlots = new List<SquadSlotData>();
        }
    }
}
