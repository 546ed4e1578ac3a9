/*
 * Serializable shapes for the friends-list response: a wrapper with a success flag and a list of
 * entries holding gift state and friend details.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendBackendData
    {
        public DateTime gift_sent_at;
        public bool gift_ready;
        public PlayerDetailBackendData friend;
    }

    [Serializable]
    public class FriendsBackendData
    {
        public List<FriendBackendData> data;
        public bool success;
    }
}
