/*
 * Input for the "guild:create" post command: name, description, three emblem part ids, and join
 * settings. The policy and requirement are sent as strings, with a numeric JoinRequirementValue.
 * The request class adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class CreateGuildInput : IPostCommandInputData
    {
        public string Name;
        public string Description;
        public int EmblemSymbolId;
        public int EmblemBorderId;
        public int EmblemBackgroundId;
        public string JoinPolicy;
        public string JoinRequirement;
        public int JoinRequirementValue;
        public string GetCommandName()
        {
            return "guild:create";
        }
    }

    public class CreateGuildPostRequest : CatsApplication.BackendRequest
    {
    }
}
