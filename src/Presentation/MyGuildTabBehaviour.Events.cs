using DalleMex.Common;

namespace DalleMex.Presentation
{
    public partial class MyGuildTabBehaviour
    {
        /// <summary>
        /// Raised when the player has left the guild.
        /// </summary>
        public struct GuildLeavedEvent : IEvent
        {
        }
    }
}
