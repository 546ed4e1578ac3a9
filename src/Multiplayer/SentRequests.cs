/*
 * Tracks the friend requests the player has sent, each stored only as the friend's id.
 * SentRequests is the model callers use; it forwards to a private SentRequestsDataModel, which
 * owns a serializable SentRequestsData list and a new-request flag. Adding and removing a request
 * trigger events, while the flag methods do not. The file also defines PlayerDetailData, the
 * player record that the other multiplayer models fill.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    /// aka PlayerDetail
    /// Stored data structure
    public class PlayerDetailData
    {
        public int Id;
        public string Name;
        public int Power;
        public int Level;
        public string GuildName;
        public int PlayerIcon;
        public int LastActivity;
    }

    /// Model
    public partial class SentRequests : PixelModel<MultiplayerContext>
    {
        private readonly SentRequestsDataModel _sentRequestsDataModel;

        public SentRequests()
        {
            _sentRequestsDataModel = new SentRequestsDataModel();
        }

        /// <summary>
        /// Adds without checking for an existing request, so the same friend id can be stored
        /// twice. Passing triggerEvents as false adds the request silently; otherwise the event
        /// carries the new request object.
        /// </summary>
        public void AddNewRequest(int friendId, bool triggerEvents = true)
        {
            var request = new SentRequestData
            {
                FriendId = friendId
            };
            
            _sentRequestsDataModel.AddRequest(request);

            if (triggerEvents)
            {
                Context.EventAggregator.Trigger(
                    new OnFriendRequestAddedEvent
                    {
                        Request = request
                    });
            }
        }

        public void RemoveFriendRequest(int idInstance)
        {
            // The removed event fires whether or not a request matched.
            _sentRequestsDataModel.RemoveRequest(idInstance);
            Context.EventAggregator.Trigger(
                new OnFriendRequestRemovedEvent()
            );
        }
        
        public SentRequestData GetFriendRequestById(int idInstance)
        {
            return _sentRequestsDataModel.FindRequest(idInstance);
        }
        
        public bool HasNewRequests()
        {
            return _sentRequestsDataModel.HasNewRequests();
        }

        public void OnNewRequests()
        {
            // Sets the flag only; unlike the mail models, no event is triggered.
            _sentRequestsDataModel.OnNewRequests();
        }

        public void OnRequestsDownloaded()
        {
            _sentRequestsDataModel.OnRequestsDownloaded();
        }
        
        public List<SentRequestData> GetRequests()
        {
            return _sentRequestsDataModel.GetRequests();
        }
        
        public struct OnFriendRequestAddedEvent : IEvent
        {
            public SentRequestData Request;
        }
    }

    /// Stored data structure
    [Serializable]
    public class SentRequestData
    {
        public int FriendId;
    }
    
    /// <summary>
    /// Marked Serializable and implements ISessionData; it holds only the list of sent requests.
    /// </summary>
    [Serializable]
    public class SentRequestsData : ISessionData
    {
        public List<SentRequestData> SentRequests;

        public SentRequestsData()
        {
            SentRequests = new List<SentRequestData>();
        }
    }
    
    /// Data model
    public class SentRequestsDataModel
    {
        private SentRequestsData _data;
        private bool _newRequests;

        public SentRequestsDataModel()
        {
            _data = new SentRequestsData();
        }

        /// <summary>
        /// Returns the first request for this friend id, or null. With duplicates only the first is
        /// found.
        /// </summary>
        public SentRequestData FindRequest(int idInstance)
        {
            foreach (var sentRequestData in _data.SentRequests)
            {
                if (sentRequestData.FriendId == idInstance)
                {
                    return sentRequestData;
                }
            }

            return null;
        }
        
        public void AddRequest(SentRequestData requestData)
        {
            _data.SentRequests.Add(requestData);
        }
        
        /// <summary>
        /// Removes the exact object that FindRequest returned, so with duplicate friend ids one
        /// call removes only one entry.
        /// </summary>
        public void RemoveRequest(int idInstance)
        {
            var request = FindRequest(idInstance);
            if(request != null)
            {
                _data.SentRequests.Remove(request);
            }
        }
        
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
        
        public List<SentRequestData> GetRequests()
        {
            return _data.SentRequests;
        }
        
        /// <summary>
        /// Empties the list but leaves the new-request flag unchanged.
        /// </summary>
        public void Clear()
        {
            _data.SentRequests.Clear();
        }
    }
}
