/*
 * Fetches recommended players and publishes them as a FriendRecommendedObtainedEvent.
 * SendGetRequest ignores its id and sends a GET to the recommended endpoint with ResponseCallback
 * as handler. The callback parses the body with JsonUtility and forwards the list. On any
 * exception it logs a warning and still triggers the event, with an empty list, so subscribers
 * always receive one event per response.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class FriendsRecommendedGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/friends/recommended", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            try
            {
                FriendsRecommendedBackendData data = JsonUtility.FromJson<FriendsRecommendedBackendData>(e.ResponseData);

                _eventAggregator.Trigger(new FriendRecommendedObtainedEvent {
                    Players = data.data
                });
            }
            catch
            {
                Log.Warning("load recommended friends from backend failed");
                _eventAggregator.Trigger(new FriendRecommendedObtainedEvent {
                    Players = new System.Collections.Generic.List<FriendRecommendedBackendData>()
                });
            }
        }

        public struct FriendRecommendedObtainedEvent : IEvent
        {
            public System.Collections.Generic.List<FriendRecommendedBackendData> Players;
        }
    }
}
