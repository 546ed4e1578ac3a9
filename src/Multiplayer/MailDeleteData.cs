/*
 * Input for the "mails:delete" post command naming a mail by id, with a request class that adds
 * nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class MailDeletePostRequestData : IPostCommandInputData
    {
        public int MailId;
        public string GetCommandName()
        {
            return "mails:delete";
        }
    }
    public class MailDeletePostRequest : CatsApplication.BackendRequest
    {
        
    }
}
