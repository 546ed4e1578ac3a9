/*
 * Guild level definition rows, each pairing a level with guild_xp and member_count, plus their
 * serializable table.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class GuildLevelDefData : Definition, IDefItem
    {
        public int def_id;
        public int level;
        public long guild_xp;
        public int member_count;
        
        /// <summary>
        /// Rows are keyed by level, not def_id, so level 5 yields Id "5" and DefId 5.
        /// </summary>
        public string Id => level.ToString();
        public int DefId => level;
        public void Parse(){}
    }

    [Serializable]
    public struct GuildLevelsDefData : DefData<GuildLevelDefData>
    {
        public List<GuildLevelDefData> GuildLevel;

        public List<GuildLevelDefData> Data
        {
            get { return GuildLevel; }
            set { GuildLevel = value; }
        }
    }
}
