/*
 * Input for the "guild:update" post command carrying a new name and description, with a request
 * class that adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class UpdateGuildInput : IPostCommandInputData
    {
        public string Name;
        public string Description;
        public string GetCommandName()
        {
            return "guild:update";
        }
    }

    public class UpdateGuildPostRequest : CatsApplication.BackendRequest
    {
    }
}
