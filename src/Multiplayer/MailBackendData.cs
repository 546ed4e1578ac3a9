/*
 * Holds the data shapes and GET requests for the app mailbox and for one conversation's mails.
 * Each request class sends its call through the inherited backend, parses the reply and raises an
 * event holding the mail list. If anything in parsing or triggering throws, the class logs a
 * warning and raises the same event with an empty list, so subscribers get an event either way.
 * Mailbox replies are parsed with Unity's JsonUtility and conversation replies with Newtonsoft.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class AppMailBackendData
    {
        /// <summary>
        /// JsonUtility matches public fields to JSON keys by exact name, so these snake_case names
        /// must match the server's keys or the fields stay at their defaults.
        /// </summary>
        public int id;
        public string name;
        public bool has_unread_mails;
        public int created_at;
        public int def_id;
        public bool claimed;
        public bool seen;
        public string reward_id;
        public string reward_type;
        public int reward_amount;
        /// <summary>
        /// JsonUtility does not populate DateTime fields, so this keeps its default value after
        /// parsing.
        /// </summary>
        public DateTime expire_at;
    }

    [Serializable]
    public class AppMailsRequestData
    {
        public List<AppMailBackendData> data;
        public bool success;
    }

    public class AppMailsGetRequest : BackendRequest
    {
        /// <summary>
        /// The id argument is ignored because the mailbox endpoint takes no parameter.
        /// </summary>
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/mailbox", ResponseCallback);
        }

        private void ResponseCallback(object sender, Libraries.Backend.RequestRespondedEventArgs e)
        {
         try
            {
                // result.data may be null if the reply lacks "data". In that case it is passed on
                // unchanged.
                var result = JsonUtility.FromJson<AppMailsRequestData>(e.ResponseData);
                // Subscribers can tell a failure (empty list) from a reply without data (null
                // list).
                _eventAggregator.Trigger(new AppMailsObtainedEvent() { AppMails = result.data });
                
            }
            catch
            {
                Log.Warning("load conversations from backend failed");
                _eventAggregator.Trigger(new AppMailsObtainedEvent() { AppMails = new List<AppMailBackendData>() });
            }
        }

        /// <summary>
        /// Carries the parsed mailbox list, or an empty list after a failure.
        /// </summary>
        public struct AppMailsObtainedEvent : IEvent
        {
            public List<AppMailBackendData> AppMails;
        }
    }

    [Serializable]
    public class ConversationMailBackendData
    {
        /// <summary>
        /// Newtonsoft fills these by name, and unlike expire_at above, sent_at does get a parsed
        /// DateTime.
        /// </summary>
        public int id;
        public string body;
        public bool is_for_me;
        public DateTime sent_at;
    }

    [Serializable]
    public class ConversationMailsBackendData
    {
        public List<ConversationMailBackendData> data;
        public bool success;
    }

    public class ConversationMailsGetRequest : BackendRequest
    {

        public override void SendGetRequest(int id = 0)
        {
            // With the default id of 0 the request goes to "v1/conversation/0/mails".
            _backend.SendApiGetRequest("v1/conversation/" + id + "/mails", ResponseCallback);
        }

        private void ResponseCallback(object sender, Libraries.Backend.RequestRespondedEventArgs e)
        {
            try
            {
                // If deserialization yields null, reading result.data throws, and the catch branch
                // sends an empty list instead.
                var result = JsonConvert.DeserializeObject<ConversationMailsBackendData>(e.ResponseData);
                _eventAggregator.Trigger(new ConversationMailsObtainedEvent() { Mails = result.data });
            }
            catch
            {
                Log.Warning("load conversation mails from backend failed");
                _eventAggregator.Trigger(new ConversationMailsObtainedEvent() { Mails = new List<ConversationMailBackendData>() });
            }
        }

        /// <summary>
        /// Mails is null when the reply has no data or a null data value, and empty after a
        /// failure.
        /// </summary>
        public struct ConversationMailsObtainedEvent : IEvent
        {
            public List<ConversationMailBackendData> Mails;
        }
    }
}
