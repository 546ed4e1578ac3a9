using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class FriendRequests
    {
        /// <summary>
        /// Raised when new friend requests have arrived.
        /// </summary>
        public struct NewFriendRequestEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the friend request list has been downloaded.
        /// </summary>
        public struct FriendRequestsDownloadedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when a friend request was removed.
        /// </summary>
        public struct FriendRequestRemovedEvent : IEvent
        {
        }
    }
}
