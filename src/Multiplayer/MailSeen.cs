/*
 * Input for the "mails:seen" post command naming a mail by id, with a request class that adds
 * nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class MailSeenPostRequestData : IPostCommandInputData
    {
        public int MailId;

        public string GetCommandName()
        {
            return "mails:seen";
        }
    }
    public class MailSeenPostRequest : CatsApplication.BackendRequest
    {

    }
}
