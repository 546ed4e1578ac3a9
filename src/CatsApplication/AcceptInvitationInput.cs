/*
 * Serializable payload with the guild id of the invitation to accept, plus its command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class AcceptInvitationInput : IPostCommandInputData
    {
        public int GuildId;

        public string GetCommandName()
        {
            return "guild:accept_invitation";
        }
    }
}
