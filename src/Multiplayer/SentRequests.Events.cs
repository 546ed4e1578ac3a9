using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class SentRequests
    {
        /// <summary>
        /// Raised when a sent friend request was removed.
        /// </summary>
        public struct OnFriendRequestRemovedEvent : IEvent
        {
        }
    }
}
