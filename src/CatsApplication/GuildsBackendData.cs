/*
 * Serializable guild shapes shared by several requests. GuildBackendData holds the id, name,
 * description, level, member count and an emblem of background, symbol and border ids.
 * GuildsBackendData wraps a list of guilds with a success flag.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class GuildBackendEmblemData
    {
        public int background_id;
        public int symbol_id;
        public int border_id;
    }

    [Serializable]
    public class GuildBackendData
    {
        public int id;
        public string name;
        public string description;
        public int level;
        public int members_count;
        public GuildBackendEmblemData emblem;
    }

    [Serializable]
    public class GuildsBackendData
    {
        public List<GuildBackendData> data;
        public bool success;
    }
}
