/*
 * Fetches the player's friends list and publishes it as a FriendsObtainedEvent through the shared
 * event aggregator. SendGetRequest ignores its id and sends a GET to the friends endpoint, passing
 * ResponseCallback as the completion handler. The callback parses the JSON with Unity's
 * JsonUtility, which matches the snake_case field names exactly.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class FriendsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/friends/my", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            try
            {
                FriendsBackendData data = JsonUtility.FromJson<FriendsBackendData>(e.ResponseData);

                _eventAggregator.Trigger(new FriendsObtainedEvent {
                    Friends = data.data
                });
            }
            catch
            {
                Log.Warning("load friends from backend failed");
                // Any exception, such as a parse failure or a null response, still yields one
                // event, with an empty list.
                _eventAggregator.Trigger(new FriendsObtainedEvent {
                    Friends = new System.Collections.Generic.List<FriendBackendData>()
                });
            }
        }

        public struct FriendsObtainedEvent : IEvent
        {
            public System.Collections.Generic.List<FriendBackendData> Friends;
        }
    }
}
