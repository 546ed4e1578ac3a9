/*
 * Input for the "conversation:create" post command, holding a recipient id and a message body,
 * with a request class that adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class ConversationCreateData : IPostCommandInputData
    {
        public int RecipientId;
        public string Body;
        public string GetCommandName()
        {
            return "conversation:create";
        }
    }
    public class ConversationCreatePostRequest: CatsApplication.BackendRequest
    {
    }
}
