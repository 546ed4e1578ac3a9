/*
 * Serializable payload with the id of the friend to mark as seen, tagged with its backend command
 * name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendSeenPostRequestData : IPostCommandInputData
    {
        public int FriendId;

        public string GetCommandName()
        {
            return "friends:mark_friend_as_seen";
        }
    }
}
