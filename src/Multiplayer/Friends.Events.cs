using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class Friends
    {
        /// <summary>
        /// Raised when new friends have arrived.
        /// </summary>
        public struct NewFriendEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the friend list has been downloaded.
        /// </summary>
        public struct FriendsDownloadedEvent : IEvent
        {
        }
    }
}
