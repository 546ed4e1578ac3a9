using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class GuildQuestsModel
    {
        /// <summary>
        /// Raised when a guild quest was started.
        /// </summary>
        public struct QuestStartedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when a guild quest was removed.
        /// </summary>
        public struct QuestRemovedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when a guild quest was canceled.
        /// </summary>
        public struct QuestCanceledEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when a guild quest was locked or unlocked.
        /// </summary>
        public struct QuestLockChangedEvent : IEvent
        {
        }
    }
}
