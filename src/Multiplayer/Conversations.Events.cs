using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class Conversations
    {
        /// <summary>
        /// Raised when new conversations have arrived.
        /// </summary>
        public struct NewConversationsEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the conversation list has been downloaded.
        /// </summary>
        public struct ConversationsDownloadedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when a conversation was deleted.
        /// </summary>
        public struct ConversationDeletedEvent : IEvent
        {
        }
    }
}
