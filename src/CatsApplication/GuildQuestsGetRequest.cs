/*
 * Fetches guild quests and publishes them, together with the reset time, as a
 * GuildQuestsObtainedEvent. SendGetRequest ignores its id and sends a GET with ResponseCallback as
 * handler. The callback deserializes the body with Newtonsoft, which handles the nullable DateTime
 * fields and matches names case-insensitively.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    public class GuildQuestsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/guild/quests", ResponseCallback);
        }

        void ResponseCallback(object sender, RequestRespondedEventArgs e)
        {
            try
            {
                // A body of null makes DeserializeObject return null, so data.data throws and the
                // catch handles it; a missing data key instead passes a null Quests list through.
                GuildQuestsBackendData data = JsonConvert.DeserializeObject<GuildQuestsBackendData>(e.ResponseData);

                _eventAggregator.Trigger(new GuildQuestsObtainedEvent {
                    Quests = data.data,
                    ResetAt = data.ResetAt
                });
            }
            catch
            {
                Log.Warning("load guild quests from backend failed");
                // DateTime.MinValue equals default(DateTime), the value ResetAt also takes when a
                // body omits it.
                _eventAggregator.Trigger(new GuildQuestsObtainedEvent {
                    Quests = new System.Collections.Generic.List<GuildQuestBackendData>(),
                    ResetAt = DateTime.MinValue
                });
            }
        }

        public struct GuildQuestsObtainedEvent : IEvent
        {
            public System.Collections.Generic.List<GuildQuestBackendData> Quests;
            public DateTime ResetAt;
        }
    }
}
