/*
 * Keeps the player's incoming friend requests in a FriendRequestsDataModel and announces changes
 * through the context's event aggregator. Load replaces the whole list from backend records
 * without raising per-item events. RemoveFriendRequest and SeenRequest each change one entry and
 * then fire an event. A separate new-requests flag is raised by OnNewRequests and cleared by
 * OnRequestsDownloaded, and each of these is followed by a type-keyed event. Requests are keyed by
 * the sender's player id.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using System.Collections.Generic;

namespace DalleMex.Multiplayer
{
    public partial class FriendRequests : PixelModel<MultiplayerContext>
    {
        #region EVENT
        public struct FriendRequestAddedEvent : IEvent
        {
            public FriendRequestData FriendRequest;
        }

        public struct FriendRequestSeenEvent : IEvent
        {
            public int FriendId;
        }
        #endregion EVENT

        private readonly FriendRequestsDataModel _friendRequestsDataModel;

        public FriendRequests()
        {
            _friendRequestsDataModel = new FriendRequestsDataModel();
        }

        /// <summary>
        /// Wraps the sender's details in a new FriendRequestData whose Seen starts false.
        /// Duplicates are not checked: adding the same id twice leaves two entries, and lookups
        /// return the first.
        /// </summary>
        private void AddNewRequest(int friendId, string playerName, int power, string guildName, int playerIconId, int level,
            bool triggerEvents = true)
        {
            FriendRequestData friendData = new FriendRequestData();
            friendData.Friend = new PlayerDetailData()
            {
                Id = friendId,
                Name = playerName,
                Power = power,
                Level = level,
                GuildName = guildName,
                PlayerIcon = playerIconId
            };

            _friendRequestsDataModel.AddFriendRequest(friendData);

            if (triggerEvents)
            {
                Context.EventAggregator.Trigger(new FriendRequestAddedEvent { FriendRequest = friendData });
            }
        }

        public void RemoveFriendRequest(int idInstance)
        {
            _friendRequestsDataModel.RemoveFriendRequest(idInstance);
            // Fires even when no request had that id, because the data model ignores unknown ids.
            Context.EventAggregator.Trigger(new FriendRequestRemovedEvent());
        }

        public FriendRequestData GetFriendRequest(int idInstance)
        {
            return _friendRequestsDataModel.FindFriendRequest(idInstance);
        }

        public bool HasNewRequests()
        {
            return _friendRequestsDataModel.HasNewRequests();
        }

        public void OnNewRequests()
        {
            _friendRequestsDataModel.OnNewRequests();
            Context.EventAggregator.Trigger(typeof(NewFriendRequestEvent));
        }

        public void OnRequestsDownloaded()
        {
            _friendRequestsDataModel.OnRequestsDownloaded();
            Context.EventAggregator.Trigger(typeof(FriendRequestsDownloadedEvent));
        }

        public List<FriendRequestData> GetRequests()
        {
            return _friendRequestsDataModel.GetRequests();
        }
        public void Load(List<FriendRequestBackendData> requests)
        {
            // Clearing first makes Load a full replacement. Because fresh objects are built, every
            // request comes back unseen, even one that was marked seen before.
            _friendRequestsDataModel.Clear();

            foreach (var request in requests)
            {
                // triggerEvents is false so a load does not raise one FriendRequestAddedEvent per
                // entry.
                AddNewRequest(request.friend.id, request.friend.name, request.friend.power, request.friend.guild_name,
                    request.friend.player_icon, request.friend.level, false);
            }
        }

        /// <summary>
        /// Counts entries whose Seen is false. For example, three requests with one marked seen
        /// give 2, and an empty list gives 0.
        /// </summary>
        public int GetNumberOfUnseen()
        {
            int unseen = 0;
            var requests = GetRequests();
            foreach (var request in requests)
            {
                if (!request.Seen)
                {
                    unseen += 1;
                }
            }
            return unseen;
        }

        public void SeenRequest(int friendId)
        {
            _friendRequestsDataModel.Seen(friendId);
            // Raised even if friendId matched no request.
            Context.EventAggregator.Trigger(new FriendRequestSeenEvent { FriendId = friendId });
        }
    }
}
