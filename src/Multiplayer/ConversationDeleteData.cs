/*
 * Input for the "conversation:hide" post command naming a conversation by id, with a request class
 * that adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class ConversationDeleteData : IPostCommandInputData
    {
        public int ConversationId;
        public string GetCommandName()
        {
            return "conversation:hide";
        }
    }
    public class ConversationDeletePostRequest : CatsApplication.BackendRequest
    {
    }
}
