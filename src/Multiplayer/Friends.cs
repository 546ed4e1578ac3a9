/*
 * Manages the player's friend list, storing each friend as a FriendData in a FriendsDataModel and
 * reporting changes through the context's event aggregator. LoadFriends rebuilds the list from
 * backend records without per-friend events. Single-entry methods change one friend and can raise
 * a matching event. Gift state lives on each FriendData: SendGift stamps the backend time and
 * ClaimGift clears the ready flag. Counts of unseen friends and ready gifts are recomputed on each
 * call by walking the list, and the friend cap is a fixed 30.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using System;
using System.Collections.Generic;

namespace DalleMex.Multiplayer
{
    public partial class Friends : PixelModel<MultiplayerContext>
    {
        #region EVENT
        public struct FriendAddedEvent : IEvent
        {
            public FriendData FriendData;
        }

        public struct FriendRemovedEvent : IEvent
        {
            public FriendData FriendData;
        }

        public struct FriendSeenEvent : IEvent
        {
            public int FriendId;
        }

        public struct GiftClaimedEvent : IEvent
        {
            public FriendData FriendData;
        }

        public struct GiftSendedEvent : IEvent
        {
            public FriendData FriendData;
        }

        #endregion EVENT

        private readonly FriendsDataModel _friendsDataModel;

        public Friends()
        {
            _friendsDataModel = new FriendsDataModel();
        }

        public FriendData GetFriendById(int friendId)
        {
            FriendData friend = _friendsDataModel.FindFriend(friendId);
            return friend;
        }

        public void RemoveFriend(int idInstance)
        {
            // Looked up before removal so the event can carry the removed data. For an unknown id
            // the event still fires, with null.
            FriendData friend = GetFriendById(idInstance);

            _friendsDataModel.RemoveFriend(idInstance);
            Context.EventAggregator.Trigger(new FriendRemovedEvent { FriendData = friend });
        }

        public void SendGift(int friendId, bool triggerEvent = true)
        {
            // friendId must belong to a stored friend. For an unknown id the lookup returns null
            // and the assignment below throws a NullReferenceException.
            FriendData friend = GetFriendById(friendId);
            // FriendData.CanSendGift later compares against this backend-time stamp.
            friend.GiftSentAt = Context.BackendTime.GetTime();

            if (triggerEvent)
            {
                Context.EventAggregator.Trigger(new GiftSendedEvent { FriendData = friend });
            }
            
        }

        public void ClaimGift(int friendId, bool triggerEvent = true)
        {
            // As in SendGift, an unknown id makes this lookup null, and the next line throws.
            FriendData friend = GetFriendById(friendId);
            friend.GiftReady = false;

            if (triggerEvent)
            {
                Context.EventAggregator.Trigger(new GiftClaimedEvent { FriendData = friend });
            }
        }

        public int GetCount()
        {
            return _friendsDataModel.GetCount();
        }

        public int GetStorageCapacity()
        {
            return 30;
        }

        public bool IsEnoughStorageCapacity(int amount)
        {
            // An amount of zero always passes. Otherwise the total after adding must stay within
            // 30: for example, 28 friends plus 2 is 30 and passes, while plus 3 is 31 and fails.
            bool hasEnough = amount == 0 || GetCount() + amount <= GetStorageCapacity() ;
            return hasEnough;
        }

        public void AddNewFriend(int friendId, string playerName, int level, int power, string guildName, int playerIconId, DateTime gift_sent_at, bool gift_ready, bool triggerEvents = true)
        {
            FriendData friendData = new FriendData();
            // The plain DateTime becomes a non-null nullable value, so friends added here never
            // take the null branch of CanSendGift.
            friendData.GiftSentAt = gift_sent_at;
            friendData.GiftReady = gift_ready;
            friendData.Friend = new PlayerDetailData()
            {
                Id = friendId,
                Name = playerName,
                Level = level,
                Power = power,
                GuildName = guildName,
                PlayerIcon = playerIconId
            };

            _friendsDataModel.AddFriend(friendData);

            if (triggerEvents)
            {
                Context.EventAggregator.Trigger(new FriendAddedEvent { FriendData = friendData });
            }
        }
        
        public List<FriendData> GetFriends()
        {
            return _friendsDataModel.GetFriends();
        }

        public bool HasNewFriends()
        {
            return _friendsDataModel.HasNewFriends();
        }

        public void OnNewFriends()
        {
            _friendsDataModel.OnNewFriends();
            Context.EventAggregator.Trigger(typeof(NewFriendEvent));
        }

        public void OnFriendsDownloaded()
        {
            _friendsDataModel.OnFriendsDownloaded();
            Context.EventAggregator.Trigger(typeof(FriendsDownloadedEvent));
        }
        
        public void LoadFriends(List<FriendBackendData> friends)
        {
            // Clearing makes this a full replacement. Because new FriendData objects are built,
            // every Seen flag resets to false.
            _friendsDataModel.Clear();

            foreach (FriendBackendData friend in friends)
            {
                // triggerEvents is false so a reload does not raise one FriendAddedEvent per
                // friend.
                AddNewFriend(friend.friend.id, friend.friend.name, friend.friend.level, friend.friend.power, friend.friend.guild_name, friend.friend.player_icon, friend.gift_sent_at, friend.gift_ready, false);
            }
        }

        public void SeenFriend(int friendId)
        {
            _friendsDataModel.Seen(friendId);
            // Raised even when the id matched no friend.
            Context.EventAggregator.Trigger(new FriendSeenEvent() { FriendId = friendId });
        }

        public int GetNumberOfUnseen()
        {
            int unseen = 0;
            var friends = GetFriends();
            foreach(var friend in friends)
            {
                if (!friend.Seen)
                {
                    unseen += 1;
                }
            }
            return unseen;
        }

        /// <summary>
        /// Counts friends whose GiftReady is set. ClaimGift lowers this count by one for each
        /// friend it clears.
        /// </summary>
        public int GetNumberOfGifts()
        {
            int gifts = 0;
            var friends = GetFriends();
            foreach(var friend in friends)
            {
                if (friend.GiftReady)
                {
                    gifts += 1;
                }
            }
            return gifts;
        }
    }
}
