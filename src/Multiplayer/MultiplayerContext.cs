/*
 * Builds the multiplayer side of the app when Init runs: it takes the main and game contexts,
 * creates the mail, friend, guild and payment models, and registers each backend request type with
 * a BackendRequestsModel. Messages pushed by the backend reach this context through the main
 * backend's CommandsReceived event. The map given to SetBackendCommandsMap ties each envelope name
 * to its envelope type, and the CommandsExecutor pairs each envelope type with the refresh command
 * that handles it. Start runs once, when the main-and-game start event fires, and only flags new
 * mails that the game context reports. Dispose undoes both event subscriptions made in Init.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.CatsApplication.ApplicationFlow;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer {
    /// <summary>
    /// TickUpdate and OnAllContextsAdded are empty, so this context does no per-frame or
    /// post-registration work of its own.
    /// </summary>
    public class MultiplayerContext : ModuleContext<DalleMex.CatsApplication.CatsApplication>, IUnityUpdateContext {
        public BackendRequestsModel BackendRequestsModel { get; private set; }
        public IGameContext GameContext { get; private set; }
        public BackendTime BackendTime { get; private set; }
        public Conversations Conversations { get; private set; }
        public AppMails AppMails { get; private set; }
        public Recipients Recipients { get; private set; }
        public Friends Friends { get; private set; }
        public FriendRequests FriendRequests { get; private set; }
        public SentRequests SentRequests { get; private set; }
        public GuildsModel GuildsModel { get; private set; }
        public MyGuildModel MyGuildModel { get; private set; }
        public GuildMembersModel GuildMembersModel { get; private set; }
        public GuildInvitationsModel GuildInvitationsModel { get; private set; }
        public GuildApplicationsModel GuildApplicationsModel { get; private set; }
        public GuildDonationModel GuildDonationModel { get; private set; }
        public GuildQuestsModel GuildQuestsModel { get; private set; }
        public PaymentsGetter PaymentsGetter { get; private set; }
        /// <summary>
        /// Set in Init and read again in Dispose, so Dispose expects Init to have run first; the
        /// same holds for _commandsExecutor.
        /// </summary>
        private MainContext _mainContext;
        private CommandsExecutor<MultiplayerContext> _commandsExecutor;

        public MultiplayerContext() {
            // Done in the constructor, ahead of Init, so that any PixelModel<MultiplayerContext>
            // built in Init can already reach this context; ApplicationStart shows such models
            // reading Context inside their own constructors.
            PixelModel<MultiplayerContext>.Inject(this);
        }
        
        protected override void Init() {
            _mainContext = _commonApplication.GetContext<MainContext>();
            GameContext = _commonApplication.GetContext<GameContext>();
            // Shares the main backend's clock instance instead of creating one, so time here
            // matches the rest of the app.
            BackendTime = _mainContext.Backend.BackendTime;
            Conversations = new Conversations();
            AppMails = new AppMails();
            Recipients = new Recipients();
            Friends = new Friends();
            FriendRequests = new FriendRequests();
            SentRequests = new SentRequests();
            MyGuildModel = new MyGuildModel();
            GuildInvitationsModel = new GuildInvitationsModel();
            GuildMembersModel = new GuildMembersModel();
            GuildApplicationsModel = new GuildApplicationsModel();
            GuildDonationModel = new GuildDonationModel();
            GuildQuestsModel = new GuildQuestsModel();
            GuildsModel = new GuildsModel();
            PaymentsGetter = new PaymentsGetter();
            // The requests model sends through the main backend but publishes on this context's
            // own EventAggregator; DefineBackendRequests must run after this line, because it
            // fills this instance's request map.
            BackendRequestsModel = new BackendRequestsModel(_mainContext.Backend, EventAggregator);
            DefineBackendRequests();
            DefineBackendCommands();
            // The mail checks in Start read GameContext models, which are only ready once the
            // start event fires on the main context's aggregator, where the preloader raises it;
            // RegisterOnce means a second trigger does not repeat them.
            _mainContext.EventAggregator.RegisterOnce<StartMainAndGameContextRequestedEvent>(OnCanStartMainAndGameContext);
        }

        /// <summary>
        /// Registers every request type this context can send, grouped as mail and conversations,
        /// friends, guilds (including donations and quests), and payments; each type is added once.
        /// </summary>
        private void DefineBackendRequests() {
            BackendRequestsModel.AddRequestToMap<RecipientsGetRequest>();
            BackendRequestsModel.AddRequestToMap<ConversationsGetRequest>();
            BackendRequestsModel.AddRequestToMap<ConversationMailsGetRequest>();
            BackendRequestsModel.AddRequestToMap<AppMailsGetRequest>();
            BackendRequestsModel.AddRequestToMap<MailDeletePostRequest>();
            BackendRequestsModel.AddRequestToMap<MailSeenPostRequest>();
            BackendRequestsModel.AddRequestToMap<ConversationCreatePostRequest>();
            BackendRequestsModel.AddRequestToMap<ConversationDeletePostRequest>();
            BackendRequestsModel.AddRequestToMap<ConversationSeenPostRequest>();
            BackendRequestsModel.AddRequestToMap<ConversationReplyPostRequest>();
            BackendRequestsModel.AddRequestToMap<FriendsGetRequest>();
            BackendRequestsModel.AddRequestToMap<FriendsRequestsGetRequest>();
            BackendRequestsModel.AddRequestToMap<FriendsSearchGetRequest>();
            BackendRequestsModel.AddRequestToMap<FriendsRecommendedGetRequest>();
            BackendRequestsModel.AddRequestToMap<FriendProposalPostRequest>();
            BackendRequestsModel.AddRequestToMap<FriendRemovePostRequest>();
            BackendRequestsModel.AddRequestToMap<FriendAcceptPostRequest>();
            BackendRequestsModel.AddRequestToMap<FriendRejectPostRequest>();
            BackendRequestsModel.AddRequestToMap<FriendSendGiftPostRequest>();
            BackendRequestsModel.AddRequestToMap<FriendSeenPostRequest>();
            BackendRequestsModel.AddRequestToMap<FriendProposalSeenPostRequest>();
            BackendRequestsModel.AddRequestToMap<GuildGetMyRequest>();
            BackendRequestsModel.AddRequestToMap<GuildsGetRequest>();
            BackendRequestsModel.AddRequestToMap<GuildsSearchGetRequest>();
            BackendRequestsModel.AddRequestToMap<GuildInvitationsGetRequest>();
            BackendRequestsModel.AddRequestToMap<GuildMembersGetRequest>();
            BackendRequestsModel.AddRequestToMap<GuildMemberGetRequest>();
            BackendRequestsModel.AddRequestToMap<GuildApplicationsGetRequest>();
            BackendRequestsModel.AddRequestToMap<CreateGuildPostRequest>();
            BackendRequestsModel.AddRequestToMap<UpdateGuildPostRequest>();
            BackendRequestsModel.AddRequestToMap<LeaveGuildPostRequest>();
            BackendRequestsModel.AddRequestToMap<AcceptApplicationPostRequest>();
            BackendRequestsModel.AddRequestToMap<RejectApplicationPostRequest>();
            BackendRequestsModel.AddRequestToMap<SendApplicationPostRequest>();
            BackendRequestsModel.AddRequestToMap<AcceptInvitationPostRequest>();
            BackendRequestsModel.AddRequestToMap<RejectInvitationPostRequest>();
            BackendRequestsModel.AddRequestToMap<BlockInvitationsPostRequest>();
            BackendRequestsModel.AddRequestToMap<KickMemberPostRequest>();
            BackendRequestsModel.AddRequestToMap<UpdateMemberPostRequest>();
            BackendRequestsModel.AddRequestToMap<GuildDonationGetRequest>();
            BackendRequestsModel.AddRequestToMap<GuildDonationsGetRequest>();
            BackendRequestsModel.AddRequestToMap<GuildQuestsGetRequest>();
            BackendRequestsModel.AddRequestToMap<StartQuestPostRequest>();
            BackendRequestsModel.AddRequestToMap<CancelQuestPostRequest>();
            BackendRequestsModel.AddRequestToMap<LockQuestPostRequest>();
            BackendRequestsModel.AddRequestToMap<PaymentsGetRequest>();
        }

        /// <summary>
        /// Adapter from the event signature to the parameterless Start; the event payload is not
        /// used.
        /// </summary>
        private void OnCanStartMainAndGameContext(StartMainAndGameContextRequestedEvent evt) {
            Start();
        }

        /// <summary>
        /// Order matters: the executor must exist and hold its envelope-to-command pairs before it
        /// is subscribed to CommandsReceived, or commands arriving in between would have no
        /// handler. The backend map then lets the backend turn a command's name into the matching
        /// envelope type.
        /// </summary>
        private void DefineBackendCommands() {
            _commandsExecutor = new CommandsExecutor<MultiplayerContext>(this);
            _commandsExecutor.AddCommand<ConversationsRefreshEnvelope, ConversationsRefreshCommand>();
            _commandsExecutor.AddCommand<MailsRefreshEnvelope, MailsRefreshCommand>();
            _commandsExecutor.AddCommand<FriendsRefreshEnvelope, FriendsRefreshCommand>();
            _commandsExecutor.AddCommand<FriendsRequestsRefreshEnvelope, FriendsRequestsRefreshCommand>();
            _commandsExecutor.AddCommand<PaymentsRefreshEnvelope, PaymentsRefreshCommand>();
            // Removed again in Dispose; the executor receives every command batch the main backend
            // raises.
            _mainContext.Backend.CommandsReceived += _commandsExecutor.OnCommandsReceived;
            _mainContext.Backend.SetBackendCommandsMap(new System.Collections.Generic.Dictionary<object, Type> {
                {ConversationsRefreshEnvelope.Name, typeof(ConversationsRefreshEnvelope)},
                {MailsRefreshEnvelope.Name, typeof(MailsRefreshEnvelope)},
                {FriendsRefreshEnvelope.Name, typeof(FriendsRefreshEnvelope)},
                {FriendsRequestsRefreshEnvelope.Name, typeof(FriendsRequestsRefreshEnvelope)},
                {PaymentsRefreshEnvelope.Name, typeof(PaymentsRefreshEnvelope)}
            });
        }

        /// <summary>
        /// Only forwards a notification when the game context's read-only models already report
        /// unread mail; if neither reports any, nothing happens.
        /// </summary>
        private void Start() {
            if (GameContext.ConversationsModelReadOnly.HasNewMails()) {
                Conversations.OnNewMails();
            }

            if (GameContext.AppMailsModelReadOnly.HasNewMails()) {
                AppMails.OnNewMails();
            }
        }
        
        /// <summary>
        /// Unregistering the start handler also covers the case where the start event never fired,
        /// so a RegisterOnce handler could still be pending.
        /// </summary>
        public override void Dispose() {
            _mainContext.EventAggregator.Unregister<StartMainAndGameContextRequestedEvent>(OnCanStartMainAndGameContext);
            _mainContext.Backend.CommandsReceived -= _commandsExecutor.OnCommandsReceived;
        }

        public void TickUpdate() { }

        public void OnAllContextsAdded() { }
    }
}
