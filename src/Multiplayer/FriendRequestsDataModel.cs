/*
 * Holds the friend request list and a new-requests flag behind simple methods used by
 * FriendRequests. FriendRequestData pairs the sender's details with a Seen mark.
 * FriendRequestsData wraps a list that starts empty, so no method here meets a null list.
 */
using DalleMex.CatsApplication;
using System.Collections.Generic;

namespace DalleMex.Multiplayer
{
    public class FriendRequestData
    {
        public PlayerDetailData Friend;
        public bool Seen;
    }

    public class FriendRequestsData : ISessionData
    {
        public List<FriendRequestData> FriendRequests;

        public FriendRequestsData()
        {
            FriendRequests = new List<FriendRequestData>();
        }
    }

    public class FriendRequestsDataModel
    {
        private readonly FriendRequestsData _data;
        private bool _newRequests;

        public FriendRequestsDataModel()
        {
            _data = new FriendRequestsData();
        }

        /// <summary>
        /// Linear search on Friend.Id that returns the first match or null. Every stored entry must
        /// have a non-null Friend.
        /// </summary>
        public FriendRequestData FindFriendRequest(int idInstance)
        {
            foreach (var instanceSessionData in _data.FriendRequests)
            {
                if (instanceSessionData.Friend.Id == idInstance)
                {
                    return instanceSessionData;
                }
            }
            return null;
        }

        public void AddFriendRequest(FriendRequestData sessionData)
        {
            _data.FriendRequests.Add(sessionData);
        }

        /// <summary>
        /// Unknown ids are ignored, and only the first matching entry is removed.
        /// </summary>
        public void RemoveFriendRequest(int idInstance)
        {
            FriendRequestData data = FindFriendRequest(idInstance);
            if (data != null)
            {
                _data.FriendRequests.Remove(data);
            }
        }

        /// <summary>
        /// The flag is independent of the list: it changes only through OnNewRequests and
        /// OnRequestsDownloaded, never through adds or removals.
        /// </summary>
        public bool HasNewRequests()
        {
            return _newRequests;
        }

        public void OnNewRequests()
        {
            _newRequests = true;
        }

        public void OnRequestsDownloaded()
        {
            _newRequests = false;
        }

        /// <summary>
        /// Returns the live list, so changes made by callers alter the model directly.
        /// </summary>
        public List<FriendRequestData> GetRequests()
        {
            return _data.FriendRequests;
        }

        public void Clear()
        {
            _data.FriendRequests.Clear();
        }

        public void Seen(int friendId)
        {
            FriendRequestData data = FindFriendRequest(friendId);
            if (data != null)
            {
                data.Seen = true;
            }
        }
    }
}
