/*
 * Serializable payload with the guild id whose invitations are blocked, plus its command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class BlockInvitationsInput : IPostCommandInputData
    {
        public int GuildId;

        public string GetCommandName()
        {
            return "guild:block_invitations";
        }
    }
}
