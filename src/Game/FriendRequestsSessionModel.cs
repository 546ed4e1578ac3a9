/*
 * Holds the single persisted friend-request flag and lets the game context export, load and reset
 * it; Reset sets NewRequests back to false.
 */
using System;
using DalleMex.CatsApplication;
using Random = UnityEngine.Random;

namespace DalleMex.Game
{
    [Serializable]
    public class FriendRequestsSessionData : ISessionData
    {
        public bool NewRequests;
    }


    public class FriendRequestsSessionModel : ISessionModel
    {
        private FriendRequestsSessionData _sessionData;

        public FriendRequestsSessionModel()
        {
            _sessionData = new FriendRequestsSessionData();
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public void Load(ISessionData sessionData)
        {
            // Replaces the record; a record of another type becomes null through as.
            _sessionData = sessionData as FriendRequestsSessionData;
        }

        public FriendRequestsSessionData GetData()
        {
            return _sessionData;
        }

        public void Reset()
        {
            _sessionData = new FriendRequestsSessionData();
        }
    }
}
