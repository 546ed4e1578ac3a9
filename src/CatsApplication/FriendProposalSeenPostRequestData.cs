/*
 * Serializable payload with the id of the friend whose incoming request is marked as seen, plus
 * its command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendProposalSeenPostRequestData : IPostCommandInputData
    {
        public int FriendId;

        public string GetCommandName()
        {
            return "friends:mark_request_as_seen";
        }
    }
}
