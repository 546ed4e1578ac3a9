using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class GuildMembersModel
    {
        /// <summary>
        /// Raised when a guild member was removed.
        /// </summary>
        public struct MemberRemovedEvent : IEvent
        {
        }
    }
}
