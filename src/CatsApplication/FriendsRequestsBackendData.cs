/*
 * Serializable shapes for the friend-requests response. PlayerDetailBackendData is shared: friend
 * entries, guild members and donation ranking entries all embed it. Each request pairs those
 * details with an integer sent_at value.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class PlayerDetailBackendData
    {
        public int id;
        public string name;
        public int power;
        public int level;
        public string guild_name;
        public int player_icon;
        public int last_activity;
    }

    [Serializable]
    public class FriendRequestBackendData
    {
        public PlayerDetailBackendData friend;
        public int sent_at;
    }

    [Serializable]
    public class FriendRequestsBackendData
    {
        public List<FriendRequestBackendData> data;
        public bool success;
    }
}
