/*
 * Serializable payload with the id of the guild to apply to, plus its command name.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class SendApplicationInput : IPostCommandInputData
    {
        public int GuildId;

        public string GetCommandName()
        {
            return "guild:send_application";
        }
    }
}
