/*
 * Stores the friend list and a new-friends flag for Friends, and FriendData holds each friend's
 * seen and gift state. FriendsData starts with an empty list, and lookups walk it linearly by the
 * friend's player id.
 */
using DalleMex.CatsApplication;
using System;
using System.Collections.Generic;

namespace DalleMex.Multiplayer
{
    public class FriendData
    {
        public PlayerDetailData Friend;
        public DateTime? GiftSentAt;
        public bool Seen;
        public bool GiftReady;

        /// <summary>
        /// True when no gift was recorded, or when the last one is more than 86400 seconds (one
        /// day) before time. A gift sent at 10:00 gives false at 10:00 the next day and true one
        /// second later, because the comparison is strict.
        /// </summary>
        public bool CanSendGift(DateTime time)
        {
            return GiftSentAt == null || GiftSentAt < time.AddSeconds(-86400d);
        }
    }

    public class FriendsData : ISessionData
    {
        public List<FriendData> Friends;

        public FriendsData()
        {
            Friends = new List<FriendData>();
        }
    }

    public class FriendsDataModel
    {
        private FriendsData _data;
        private bool _newFriends;

        public FriendsDataModel()
        {
            _data = new FriendsData();
        }

        /// <summary>
        /// Returns the first entry whose Friend.Id matches, or null. Each stored entry needs a
        /// non-null Friend.
        /// </summary>
        public FriendData FindFriend(int idInstance)
        {
            foreach (var instanceSessionData in _data.Friends)
            {
                if (instanceSessionData.Friend.Id == idInstance)
                {
                    return instanceSessionData;
                }
            }
            return null;
        }

        public void AddFriend(FriendData sessionData)
        {
            _data.Friends.Add(sessionData);
        }

        /// <summary>
        /// Unknown ids are ignored, and only the first match is removed.
        /// </summary>
        public void RemoveFriend(int idInstance)
        {
            FriendData data = FindFriend(idInstance);
            if (data != null)
            {
                _data.Friends.Remove(data);
            }
        }

        public int GetCount()
        {
            return _data.Friends.Count;
        }

        /// <summary>
        /// Hands out the live list, so edits by callers change the stored friends.
        /// </summary>
        public List<FriendData> GetFriends()
        {
            return _data.Friends;
        }

        /// <summary>
        /// The flag moves only through OnNewFriends and OnFriendsDownloaded, and is unaffected by
        /// adds or removals.
        /// </summary>
        public bool HasNewFriends()
        {
            return _newFriends;
        }

        public void OnNewFriends()
        {
            _newFriends = true;
        }

        public void OnFriendsDownloaded()
        {
            _newFriends = false;
        }

        public void Clear()
        {
            _data.Friends.Clear();
        }

        public void Seen(int friendId)
        {
            FriendData data = FindFriend(friendId);
            if (data != null)
            {
                data.Seen = true;
            }
        }
    }
}
