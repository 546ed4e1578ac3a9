/*
 * Serializable shapes for the player-search response: a success flag and a list of entries with
 * id, name, level, icon and guild.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendSearchBackendData
    {
        public int id;
        public string name;
        public int level;
        public int icon_id;
        public string guild;
    }

    [Serializable]
    public class FriendsSearchBackendData
    {
        public List<FriendSearchBackendData> data;
        public bool success;
    }
}
