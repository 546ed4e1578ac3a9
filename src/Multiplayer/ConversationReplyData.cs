/*
 * Input for the "conversation:reply" post command carrying a conversation id and a reply body,
 * with a request class that adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class ConversationReplyData : IPostCommandInputData
    {
        public int ConversationId;
        public string Body;
        public string GetCommandName()
        {
            return "conversation:reply";
        }
    }
    public class ConversationReplyPostRequest : CatsApplication.BackendRequest
    {
    }
}
