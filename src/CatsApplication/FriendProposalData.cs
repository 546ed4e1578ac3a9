/*
 * Serializable payload with the id of the player to send a friend request to, plus command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendProposalData : IPostCommandInputData
    {
        public int FriendId;

        public string GetCommandName()
        {
            return "friends:send_request";
        }
    }
}
