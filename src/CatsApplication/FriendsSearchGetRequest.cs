/*
 * Runs a player search and publishes the matches as a FriendSearchObtainedEvent. SendGetRequest
 * sends a GET to the search endpoint with no query parameters; its id argument is not used.
 * ResponseCallback parses the body with JsonUtility and forwards the list. On any exception it
 * logs a warning and publishes an empty list instead, so exactly one event follows each response.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class FriendsSearchGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/friend/search", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            try
            {
                FriendsSearchBackendData data = JsonUtility.FromJson<FriendsSearchBackendData>(e.ResponseData);

                _eventAggregator.Trigger(new FriendSearchObtainedEvent {
                    Players = data.data
                });
            }
            catch
            {
                Log.Warning("friend search from backend failed");
                _eventAggregator.Trigger(new FriendSearchObtainedEvent {
                    Players = new System.Collections.Generic.List<FriendSearchBackendData>()
                });
            }
        }

        public struct FriendSearchObtainedEvent : IEvent
        {
            public System.Collections.Generic.List<FriendSearchBackendData> Players;
        }
    }
}
