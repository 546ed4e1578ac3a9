/*
 * Serializable payload with the id of the friend to remove, tagged with its command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendRemoveData : IPostCommandInputData
    {
        public int FriendId;

        public string GetCommandName()
        {
            return "friends:remove_friend";
        }
    }
}
