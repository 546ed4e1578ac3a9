/*
 * Defines the player level rows read from configuration and the list wrapper that exposes them
 * through the DefData interface.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Player level data
    /// </summary>
    [Serializable]
    public class PlayerLevelDefData : Definition, IDefItem
    {
        public int def_id;

        public int level;

        public long xp;

        public string reward_type;

        public string reward_id;

        public long reward_amount;

        public PlayerLevelDefData()
        {

        }
        
        /// <summary>
        /// Id and DefId both come from level rather than def_id, so lookups by either key use the
        /// level number.
        /// </summary>
        public string Id => level.ToString();
        
        public int DefId => level;

        /// <summary>
        /// Nothing is derived after loading.
        /// </summary>
        public void Parse()
        {
        }
    }

    /// <summary>
    /// Class for serialization of dictionary - part of configuration file.
    /// </summary>
    [Serializable]
    public struct PlayerLevelsDefData : DefData<PlayerLevelDefData>
    {
        /// <summary>
        /// Public field that holds the rows; Data is a view over this same list.
        /// </summary>
        public List<PlayerLevelDefData> PlayerLevel;

        public List<PlayerLevelDefData> Data
        {
            get { return PlayerLevel; }
            set { PlayerLevel = value; }
        }
    }
}
