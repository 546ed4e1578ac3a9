/*
 * Serializable shapes for the guild members response: each entry pairs player details with an
 * integer role.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class GuildMemberBackendData
    {
        public PlayerDetailBackendData player;
        public int role;
    }

    [Serializable]
    public class GuildMembersBackendData
    {
        public List<GuildMemberBackendData> data;
        public bool success;
    }
}
