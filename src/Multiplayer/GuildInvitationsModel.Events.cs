using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class GuildInvitationsModel
    {
        /// <summary>
        /// Raised when a guild invitation was removed.
        /// </summary>
        public struct InvitationRemovedEvent : IEvent
        {
        }
    }
}
