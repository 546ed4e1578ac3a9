/*
 * Input for the "guild:update_member" post command, which has no fields, with a request class that
 * adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class UpdateMemberInput : IPostCommandInputData
    {
        public string GetCommandName()
        {
            return "guild:update_member";
        }
    }

    public class UpdateMemberPostRequest : CatsApplication.BackendRequest
    {
    }
}
