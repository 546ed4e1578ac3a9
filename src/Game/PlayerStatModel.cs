/*
 * Defines the player stat rows read from configuration and their list wrapper. Parse derives the
 * PlayerStat enum from each row's string id.
 */
using System;
using System.Collections.Generic;
using DalleMex.Game;
using DalleMex.CatsApplication;
using DalleMex.Common;
using Shared.Utils;

namespace DalleMex.Game
{
    /// <summary>
    /// Player stat data.
    /// </summary>
    [Serializable]
    public class PlayerStatDefData : Definition, IDefItem
    {
        public string id;

        public int def_id;

        public string name;

        public bool visible;
        
        /// <summary>
        /// Filled only by Parse; until then it holds the enum's default value.
        /// </summary>
        public PlayerStat PlayerStat;
        
        public PlayerStatDefData()
        {
        }
        
        public string Id => id;
        
        public int DefId => def_id;
        
        public void Parse()
        {
            // The id string must name a PlayerStat value.
            PlayerStat = ExtensionMethods.ToEnum<PlayerStat>(id);
        }
    }

    /// <summary>
    /// Class for serialization of dictionary - part of configuration file.
    /// </summary>
    [Serializable]
    public struct PlayerStatsDefData : DefData<PlayerStatDefData> 
    {
        public List<PlayerStatDefData> PlayerStats;

        /// <summary>
        /// Data reads and writes the same list as the public PlayerStats field.
        /// </summary>
        public List<PlayerStatDefData> Data { 
            get { return PlayerStats; } 
            set { PlayerStats = value; } 
        }
    }
}
