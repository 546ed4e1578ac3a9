/*
 * Fetches possible message recipients from "v1/conversation/recipients" and publishes them as a
 * RecipientsObtainedEvent. JsonUtility fills RecipientsBackendData by matching JSON keys to the
 * snake_case field names, so renaming a field stops that key from being read. When parsing fails,
 * a warning is logged and the event still fires with an empty list.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class RecipientBackendData
    {
        public int id;
        public string name;
        public int level;
        public int icon_id;
        public string guild;
    }

    [Serializable]
    public class RecipientsBackendData
    {
        public List<RecipientBackendData> data;
        public bool success;
    }

    public class RecipientsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/conversation/recipients", ResponseCallback);
        }

        private void ResponseCallback(object sender, Libraries.Backend.RequestRespondedEventArgs e)
        {
            try
            {
                var result = JsonUtility.FromJson<RecipientsBackendData>(e.ResponseData);
                _eventAggregator.Trigger(new RecipientsObtainedEvent() { Recipients = result.data });
            }
            catch
            {
                // Any exception in the try block lands here, so subscribers always get a list and
                // not a missing event.
                Log.Warning("load recipients from backend failed");
                _eventAggregator.Trigger(new RecipientsObtainedEvent() { Recipients = new List<RecipientBackendData>() });
            }
        }

        public struct RecipientsObtainedEvent : IEvent
        {
            public List<RecipientBackendData> Recipients;
        }
    }
}
