/*
 * Keeps the persisted NewFriends flag for the friend list; the context exports it, loads it with a
 * type check through as, and Reset brings back a fresh record with the flag false.
 */
using System;
using DalleMex.CatsApplication;
using Random = UnityEngine.Random;

namespace DalleMex.Game
{
    [Serializable]
    public class FriendsSessionData : ISessionData
    {
        public bool NewFriends;
    }


    public class FriendsSessionModel : ISessionModel
    {
        private FriendsSessionData _sessionData;

        public FriendsSessionModel()
        {
            _sessionData = new FriendsSessionData();
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = sessionData as FriendsSessionData;
        }

        public void Reset()
        {
            _sessionData = new FriendsSessionData();
        }
    }
}
