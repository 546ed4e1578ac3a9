/*
 * Serializable guild member info: an id, a name and a level.
 */
using System;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class GuildMemberInfoBackendData
    {
        public int id;
        public string name;
        public int level;
    }
}
