/*
 * Fetches the members of the player's guild and publishes them as a GuildMembersObtainedEvent.
 * SendGetRequest ignores its id and sends a GET with ResponseCallback as handler. The callback
 * parses the body with JsonUtility and forwards the list. If anything throws, it logs a warning
 * and publishes an empty list, so subscribers always get exactly one event.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class GuildMembersGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/guild/members", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            try
            {
                GuildMembersBackendData data = JsonUtility.FromJson<GuildMembersBackendData>(e.ResponseData);

                _eventAggregator.Trigger(new GuildMembersObtainedEvent {
                    Members = data.data
                });
            }
            catch
            {
                Log.Warning("load guild member from backend failed");
                _eventAggregator.Trigger(new GuildMembersObtainedEvent {
                    Members = new System.Collections.Generic.List<GuildMemberBackendData>()
                });
            }
        }

        public struct GuildMembersObtainedEvent : IEvent
        {
            public System.Collections.Generic.List<GuildMemberBackendData> Members;
        }
    }
}
