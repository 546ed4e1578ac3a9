/*
 * Serializable payload with the id of the friend whose request is accepted, plus command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendAcceptData : IPostCommandInputData
    {
        public int FriendId;

        public string GetCommandName()
        {
            return "friends:accept_request";
        }
    }
}
