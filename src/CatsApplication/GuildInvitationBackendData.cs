/*
 * Serializable guild invitation: the inviting guild's data and an integer sent_at value.
 */
using System;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class GuildInvitationBackendData
    {
        public GuildBackendData guild;
        public int sent_at;
    }
}
