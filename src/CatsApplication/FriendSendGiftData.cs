/*
 * Serializable payload with the id of the friend to send a gift to, plus command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class FriendSendGiftData : IPostCommandInputData
    {
        public int FriendId;

        public string GetCommandName()
        {
            return "friends:send_gift";
        }
    }
}
