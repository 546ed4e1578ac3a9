/*
 * Serializable payload with the id of the friend whose request is rejected, plus command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendRejectData : IPostCommandInputData
    {
        public int FriendId;

        public string GetCommandName()
        {
            return "friends:reject_request";
        }
    }
}
