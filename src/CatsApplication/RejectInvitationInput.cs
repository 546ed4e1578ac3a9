/*
 * Serializable payload with the guild id of the invitation to reject, plus its command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class RejectInvitationInput : IPostCommandInputData
    {
        public int GuildId;

        public string GetCommandName()
        {
            return "guild:reject_invitation";
        }
    }
}
