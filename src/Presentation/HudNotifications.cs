/*
 * Keeps two HUD badge icons in step with multiplayer state. The mail icon covers conversations and
 * app mails, and the friends icon covers friends, gifts and friend requests. Each icon's
 * visibility is recomputed in full from the multiplayer context's counts and new-item flags
 * instead of being tracked step by step, so every event that may change those values just triggers
 * a refresh of the matching icon. Both refreshes run once when the game context is ready, and
 * after that on events registered on the multiplayer aggregator. RegisterEvents and
 * UnregisterEvents must list the same handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using static DalleMex.Multiplayer.AppMails;
using static DalleMex.Multiplayer.Conversations;
using static DalleMex.Multiplayer.Friends;
using static DalleMex.Multiplayer.FriendRequests;

namespace DalleMex.Presentation
{
    public class HudNotifications : Behaviour
    {
        /// <summary>
        /// Shown when there are gifts, unseen friends or unseen requests, or when friends or
        /// requests report something new.
        /// </summary>
        public Image FriendsNotificationIcon;
        
        public Image MailsNotificationIcon;

        /// <summary>
        /// This first refresh is needed because the registered events only report later changes.
        /// </summary>
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            RefreshMailNotifications();
            RefreshFriendsNotifications();
        }

        /// <summary>
        /// The icon shows if unseen conversations plus unseen app mails is above zero, or if either
        /// source reports new mails. For example, 0 unseen conversations and 2 unseen app mails
        /// give 2, so the icon shows. With 0 and 0 it shows only if one of the HasNewMails calls
        /// returns true.
        /// </summary>
        private void RefreshMailNotifications()
        {
            int numberOfUnseenMails = MultiplayerContext.Conversations.GetNumberOfUnseen() + MultiplayerContext.AppMails.GetNumberOfUnseen();
            MailsNotificationIcon.gameObject.SetActive(numberOfUnseenMails > 0 || 
                                                        MultiplayerContext.Conversations.HasNewMails() || 
                                                        MultiplayerContext.AppMails.HasNewMails());
        }

        /// <summary>
        /// Gifts, unseen friends and unseen requests are summed. For example, 1 gift with 0 unseen
        /// friends and 0 unseen requests gives 1, so the icon shows; a total of 0 still shows it if
        /// HasNewFriends or HasNewRequests returns true.
        /// </summary>
        private void RefreshFriendsNotifications()
        {
            int numberOfUnseenFriends = MultiplayerContext.Friends.GetNumberOfGifts() + MultiplayerContext.Friends.GetNumberOfUnseen() + MultiplayerContext.FriendRequests.GetNumberOfUnseen();
            FriendsNotificationIcon.gameObject.SetActive(numberOfUnseenFriends > 0 ||
                                                        MultiplayerContext.Friends.HasNewFriends() ||
                                                        MultiplayerContext.FriendRequests.HasNewRequests());
        }

        /// <summary>
        /// Conversation and mail events refresh the mail icon, and friend, gift and request events
        /// refresh the friends icon. Each registration uses NORMAL priority and the same false
        /// flag.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorMultiplayer.Register<NewConversationsEvent>(OnNewConversationsHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<ConversationsDownloadedEvent>(OnConversationsDownloadedHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<ConversationDeletedEvent>(OnDeleteConversationHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<ConversationSeenEvent>(OnConversationSeenHandler, Common.HandlerPriority.NORMAL, false);
            
            EventAggregatorMultiplayer.Register<NewMailsEvent>(OnNewMailsHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<MailsDownloadedEvent>(OnMailsDownloadedHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<MailDeletedEvent>(OnDeleteMailHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<MailSeenEvent>(OnMailSeenHandler, Common.HandlerPriority.NORMAL, false);
            
            EventAggregatorMultiplayer.Register<GiftClaimedEvent>(OnGiftClaimedHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<NewFriendEvent>(OnNewFriendHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<FriendsDownloadedEvent>(OnFriendsDownloadedHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<FriendSeenEvent>(OnFriendSeenHandler, Common.HandlerPriority.NORMAL, false);

            EventAggregatorMultiplayer.Register<NewFriendRequestEvent>(OnNewFriendRequestHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<FriendRequestsDownloadedEvent>(OnFriendRequestsDownloadedHandler, Common.HandlerPriority.NORMAL, false);
            EventAggregatorMultiplayer.Register<FriendRequestSeenEvent>(OnFriendRequestHandler, Common.HandlerPriority.NORMAL, false);
        }

        /// <summary>
        /// Mirrors RegisterEvents one for one, so any new registration needs a matching removal
        /// here.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorMultiplayer.Unregister<NewConversationsEvent>(OnNewConversationsHandler);
            EventAggregatorMultiplayer.Unregister<ConversationsDownloadedEvent>(OnConversationsDownloadedHandler);
            EventAggregatorMultiplayer.Unregister<ConversationDeletedEvent>(OnDeleteConversationHandler);
            EventAggregatorMultiplayer.Unregister<ConversationSeenEvent>(OnConversationSeenHandler);
            
            EventAggregatorMultiplayer.Unregister<NewMailsEvent>(OnNewMailsHandler);
            EventAggregatorMultiplayer.Unregister<MailsDownloadedEvent>(OnMailsDownloadedHandler);
            EventAggregatorMultiplayer.Unregister<MailDeletedEvent>(OnDeleteMailHandler);
            EventAggregatorMultiplayer.Unregister<MailSeenEvent>(OnMailSeenHandler);
            
            EventAggregatorMultiplayer.Unregister<GiftClaimedEvent>(OnGiftClaimedHandler);
            EventAggregatorMultiplayer.Unregister<NewFriendEvent>(OnNewFriendHandler);
            EventAggregatorMultiplayer.Unregister<FriendsDownloadedEvent>(OnFriendsDownloadedHandler);
            EventAggregatorMultiplayer.Unregister<FriendSeenEvent>(OnFriendSeenHandler);

            EventAggregatorMultiplayer.Unregister<NewFriendRequestEvent>(OnNewFriendRequestHandler);
            EventAggregatorMultiplayer.Unregister<FriendRequestsDownloadedEvent>(OnFriendRequestsDownloadedHandler);
            EventAggregatorMultiplayer.Unregister<FriendRequestSeenEvent>(OnFriendRequestHandler);
        }
        
// MAILS ----------------------------------------------------

        private void OnNewMailsHandler(NewMailsEvent evt)
        {
            // Every mail and conversation handler ignores its event's data and recomputes the mail
            // icon from the context.
            RefreshMailNotifications();
        }
        private void OnMailsDownloadedHandler(MailsDownloadedEvent evt)
        {
            RefreshMailNotifications();
        }
        private void OnMailSeenHandler(MailSeenEvent evt)
        {
            RefreshMailNotifications();
        }
        private void OnDeleteMailHandler(MailDeletedEvent evt)
        {
            RefreshMailNotifications();
        }
        private void OnConversationSeenHandler(ConversationSeenEvent evt)
        {
            RefreshMailNotifications();
        }
        private void OnDeleteConversationHandler(ConversationDeletedEvent evt)
        {
            RefreshMailNotifications();
        }
        private void OnNewConversationsHandler(NewConversationsEvent evt)
        {
            RefreshMailNotifications(); 
        }
        private void OnConversationsDownloadedHandler(ConversationsDownloadedEvent evt)
        {
            RefreshMailNotifications(); 
        }


// FRIENDS ----------------------------------------------------

        private void OnNewFriendHandler(NewFriendEvent evt)
        {
            // The friend, request and gift handlers likewise ignore the event and recompute the
            // friends icon.
            RefreshFriendsNotifications();
        }
        private void OnFriendsDownloadedHandler(FriendsDownloadedEvent evt)
        {
            RefreshFriendsNotifications();
        }
        private void OnNewFriendRequestHandler(NewFriendRequestEvent evt)
        {
            RefreshFriendsNotifications();
        }
        
        private void OnFriendRequestsDownloadedHandler(FriendRequestsDownloadedEvent evt)
        {
            RefreshFriendsNotifications();
        }
        private void OnFriendSeenHandler(FriendSeenEvent evt)
        {
            RefreshFriendsNotifications();
        }
        private void OnFriendRequestHandler(FriendRequestSeenEvent evt)
        {
            // This handler, whatever its name, is the one registered for FriendRequestSeenEvent.
            RefreshFriendsNotifications();
        }
        private void OnGiftClaimedHandler(GiftClaimedEvent evt)
        {
            // Gifts are part of the friends badge sum, so a claimed gift refreshes the friends
            // icon, not the mail icon.
            RefreshFriendsNotifications();
        }
    }
}
