/*
 * Fetches one guild member's info and publishes it as a GuildMemberObtainedEvent. ResponseCallback
 * parses the body with JsonUtility into a GuildMemberInfoBackendData. If anything throws, it logs
 * a warning and publishes a new, default-valued instance instead (id 0, level 0, null name), so
 * Member is never null.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class GuildMemberGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            // The id is appended to the path: id 7 requests v1/guild/member/7, and the default
            // requests v1/guild/member/0.
            _backend.SendApiGetRequest("v1/guild/member/" + id, ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            try
            {
                GuildMemberInfoBackendData data = JsonUtility.FromJson<GuildMemberInfoBackendData>(e.ResponseData);

                _eventAggregator.Trigger(new GuildMemberObtainedEvent {
                    Member = data
                });
            }
            catch
            {
                Log.Warning("load guild member from backend failed");
                _eventAggregator.Trigger(new GuildMemberObtainedEvent {
                    Member = new GuildMemberInfoBackendData()
                });
            }
        }

        public struct GuildMemberObtainedEvent : IEvent
        {
            public GuildMemberInfoBackendData Member;
        }
    }
}
