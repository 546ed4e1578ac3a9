/*
 * Fetches the conversation list from the "v1/conversations" endpoint and publishes it as a
 * ConversationsObtainedEvent. ConversationsBackendData is the shape of the JSON response, and each
 * entry is a ConversationBackendData. JsonUtility matches JSON keys to these snake_case field
 * names exactly. When the response arrives, listeners get an event either way, with an empty list
 * if parsing fails.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class ConversationBackendData
    {
        public int id;
        public string name;
        public bool has_unread_mails;
        public int last_mail_at;
        public int updated_at;
        public int created_at;
        public int sender_icon_id;
    }

    [Serializable]
    public class ConversationsBackendData
    {
        public List<ConversationBackendData> data;
        public bool success;
    }

    public class ConversationsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            // Sends a GET to a fixed path, and ResponseCallback runs when the backend answers.
            _backend.SendApiGetRequest("v1/conversations", ResponseCallback);
        }

        private void ResponseCallback(object sender, Libraries.Backend.RequestRespondedEventArgs e)
        {
            try
            {
                var result = JsonUtility.FromJson<ConversationsBackendData>(e.ResponseData);
                _eventAggregator.Trigger(new ConversationsObtainedEvent() { Conversations = result.data });
            }
            catch
            {
                // Any exception in the try block, such as malformed JSON, ends up here. A warning
                // is logged and subscribers still get an event, carrying an empty list.
                Log.Warning("load conversations from backend failed");
                _eventAggregator.Trigger(new ConversationsObtainedEvent() { Conversations = new List<ConversationBackendData>() });
            }
        }

        public struct ConversationsObtainedEvent : IEvent
        {
            public List<ConversationBackendData> Conversations;
        }
    }
}
