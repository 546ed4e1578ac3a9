/*
 * Input for the "guild:leave" post command, which has no fields, with a request class that adds
 * nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class LeaveGuildInput : IPostCommandInputData
    {
        public string GetCommandName()
        {
            return "guild:leave";
        }
    }

    public class LeaveGuildPostRequest : CatsApplication.BackendRequest
    {
    }
}
