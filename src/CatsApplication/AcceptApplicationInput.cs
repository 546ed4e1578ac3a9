/*
 * Serializable payload naming the guild and the player whose application is accepted, tagged with
 * its backend command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class AcceptApplicationInput : IPostCommandInputData
    {
        public int GuildId;
        public int PlayerId;

        public string GetCommandName()
        {
            return "guild:accept_application";
        }
    }
}
