/*
 * Input for the "conversation:update_last_seen" post command, sending a conversation id and a
 * LastSentAt value, with a request class that adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class ConversationSeenData : IPostCommandInputData
    {
        public int ConversationId;
        public int LastSentAt;
        public string GetCommandName()
        {
            return "conversation:update_last_seen";
        }
    }
    public class ConversationSeenPostRequest : CatsApplication.BackendRequest
    {
    }
}
