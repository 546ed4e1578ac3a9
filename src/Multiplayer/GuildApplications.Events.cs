using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class GuildApplicationsModel
    {
        /// <summary>
        /// Raised when a guild application was removed.
        /// </summary>
        public struct ApplicationRemovedEvent : IEvent
        {
        }
    }
}
