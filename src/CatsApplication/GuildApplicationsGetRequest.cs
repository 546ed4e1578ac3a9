/*
 * Fetches pending applications for one guild and publishes them as a
 * GuildApplicationsObtainedEvent. ResponseCallback parses the body with JsonUtility and forwards
 * the list, or logs a warning and sends an empty list if anything throws.
 */
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class GuildApplicationsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            // The id is appended to the path: id 42 gives v1/guild/applications/42, and the
            // default 0 gives v1/guild/applications/0.
            _backend.SendApiGetRequest("v1/guild/applications/" + id, ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            try
            {
                GuildApplicationsBackendData data = JsonUtility.FromJson<GuildApplicationsBackendData>(e.ResponseData);

                _eventAggregator.Trigger(new GuildApplicationsObtainedEvent {
                    Applications = data.data
                });
            }
            catch
            {
                Log.Warning("load guild applications from backend failed");
                _eventAggregator.Trigger(new GuildApplicationsObtainedEvent {
                    Applications = new System.Collections.Generic.List<GuildApplicationBackendData>()
                });
            }
        }

        public struct GuildApplicationsObtainedEvent : IEvent
        {
            public System.Collections.Generic.List<GuildApplicationBackendData> Applications;
        }
    }
}
