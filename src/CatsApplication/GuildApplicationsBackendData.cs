/*
 * Serializable shapes for the guild applications response: a success flag and a list of applicants
 * with id, name, level, icon and guild name.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class GuildApplicationBackendData
    {
        public int id;
        public string name;
        public int level;
        public int icon_id;
        public string guild_name;
    }

    [Serializable]
    public class GuildApplicationsBackendData
    {
        public List<GuildApplicationBackendData> data;
        public bool success;
    }
}
