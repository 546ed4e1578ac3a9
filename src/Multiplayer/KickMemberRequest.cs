/*
 * Input for the "guild:kick_member" post command naming the member by id, with a request class
 * that adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class KickMemberInput : IPostCommandInputData
    {
        public int MemberId;
        public string GetCommandName()
        {
            return "guild:kick_member";
        }
    }

    public class KickMemberPostRequest : CatsApplication.BackendRequest
    {
    }
}
