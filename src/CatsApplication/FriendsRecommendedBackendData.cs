/*
 * Serializable shapes for the recommended-players response: a success flag and a list of entries
 * with id, name, level, icon id and guild name.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendRecommendedBackendData
    {
        public int id;
        public string name;
        public int level;
        public int icon_id;
        public string guild;
    }

    [Serializable]
    public class FriendsRecommendedBackendData
    {
        public List<FriendRecommendedBackendData> data;
        public bool success;
    }
}
