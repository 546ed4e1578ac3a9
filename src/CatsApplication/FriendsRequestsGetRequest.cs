/*
 * Fetches incoming friend requests and publishes them as a FriendRequestsObtainedEvent.
 * SendGetRequest ignores its id and sends a GET with ResponseCallback as handler. The callback
 * parses the body with JsonUtility and forwards the list of requests. If anything throws, for
 * example malformed JSON or a null response object, it logs a warning and triggers the same event
 * with an empty list instead.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class FriendsRequestsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/friends/requests", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            try
            {
                FriendRequestsBackendData data = JsonUtility.FromJson<FriendRequestsBackendData>(e.ResponseData);

                _eventAggregator.Trigger(new FriendRequestsObtainedEvent {
                    FriendRequests = data.data
                });
            }
            catch
            {
                Log.Warning("load friend requests from backend failed");
                _eventAggregator.Trigger(new FriendRequestsObtainedEvent {
                    FriendRequests = new System.Collections.Generic.List<FriendRequestBackendData>()
                });
            }
        }

        public struct FriendRequestsObtainedEvent : IEvent
        {
            public System.Collections.Generic.List<FriendRequestBackendData> FriendRequests;
        }
    }
}
