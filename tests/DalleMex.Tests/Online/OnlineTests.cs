/*
 * A new test instance is built for each test. Its constructor creates a fresh temp data folder,
 * copies the Dev resources into it, and points the preset at the address of the one static server
 * that all tests share, so players and guilds from earlier tests stay on that server. Helpers
 * start a request with a callback or a one-shot handler, then call Until, which steps frames of
 * the player loop, ticking the application and each bare client, until the result arrives or 1200
 * frames pass. The client receives server pushes only in the answer to a command batch, so
 * NextBatch processes a tutorial command first. Count registers event counters on the Multiplayer
 * aggregator so a test can check at its end how often each event fired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using DalleMex.Preloader;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Online
{
    /// <summary>
    /// The game online (preset Dev) against the GameServer stand-in, started in this process on a
    /// free loopback port: the game's Main, Game and Multiplayer contexts are one player, bare
    /// BackendFacades are the other players.
    /// </summary>
    public class OnlineTests : IDisposable
    {
        /// <summary>
        /// Built once by the static initializer, so every test talks to the same server and sees
        /// what earlier tests left on it.
        /// </summary>
        private static readonly GameServer Server = StartServer();

        /// <summary>
        /// Adds the three contexts that the game's own online player uses; the tests fetch them
        /// back through GetContext.
        /// </summary>
        private sealed class OnlineApplication : CommonApplication
        {
            public OnlineApplication()
            {
                AddContext<MainContext>();
                AddContext<GameContext>();
                AddContext<MultiplayerContext>();
            }
        }

        /// <summary>A bare client's device id and login token, kept in memory.</summary>
        private sealed class Storage : IDeviceIdStorage, ILoginTokenStorage
        {
            /// <summary>
            /// Each instance gets a new random device id, so it acts as a new device unless
            /// DeviceId is copied; Token stays null until a login saves one.
            /// </summary>
            public string DeviceId = Guid.NewGuid().ToString("N"), Token;
            public void Init() { }
            public string GetDeviceId() => DeviceId;
            public void SaveDeviceId(string deviceId) => DeviceId = deviceId;
            public string GetLoginToken() => Token;
            public void SaveLoginToken(string loginToken) => Token = loginToken;
            /// <summary>
            /// Expiring leaves an empty token, not null.
            /// </summary>
            public void ExpireLoginToken() => Token = string.Empty;
        }

        /// <summary>
        /// Index 0 holds the game's own backend, which Until skips and leaves to the application's
        /// tick; every later entry is a bare client.
        /// </summary>
        private readonly List<IBackendFacade> _backends = new List<IBackendFacade>();
        private readonly OnlineApplication _app;
        private readonly MainContext _main;
        private readonly MultiplayerContext _multiplayer;

        public OnlineTests()
        {
            // Each test works in its own new temp folder, so saves and copied resources from one
            // test do not reach another.
            string folder = Directory.CreateTempSubdirectory("dallemex-online").FullName;
            Application.persistentDataPath = folder;
            Resources.Root = Path.Combine(folder, "Resources");
            Player.CopyResources(Resources.Root, "Dev");
            string preset = Path.Combine(Resources.Root, "Presets", "Dev.json");
            // The preset's fixed local server address is replaced with the BaseUrl of the server
            // started here, so the game connects to the port that StartServer picked.
            File.WriteAllText(preset, File.ReadAllText(preset).Replace("http://127.0.0.1:5080", Server.BaseUrl));
            GameObject root = new GameObject("ApplicationContext");
            root.SetActive(false);
            // As the application's root does, it outlives the scene loads an earlier game may have left pending.
            UnityEngine.Object.DontDestroyOnLoad(root);
            // Bare, the definition loader and the payment messaging all take this static root as
            // their host behaviour.
            ApplicationContextComponent.RootBehaviour = root.AddComponent<ApplicationContextComponent>();
            SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString("N");

            _app = new OnlineApplication();
            _main = _app.GetContext<MainContext>();
            _multiplayer = _app.GetContext<MultiplayerContext>();
            // The game's backend is added first, into the slot that Until skips.
            _backends.Add(_main.Backend);
        }

        /// <summary>The root goes, so the next test's application is the only one, as after a restart.</summary>
        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(ApplicationContextComponent.RootBehaviour.gameObject);
            ApplicationContextComponent.RootBehaviour = null;
        }

        [Fact]
        public void LoginTokenLogsTheSamePlayerInWithTheSameInitialData()
        {
            // Several bare clients below share this one Storage, so they share its device id and
            // any token an earlier login saved in it.
            Storage device = new Storage();
            PlayerLoggedEventArgs first = LogIn(Bare(device));
            // InitialData logs in again with the saved token before it loads, so the profile
            // belongs to that token's player.
            string profile = InitialData(Bare(device));
            PlayerLoggedEventArgs second = LogIn(Bare(device));

            Assert.Equal(first.LoginResponseData.PlayerId, second.LoginResponseData.PlayerId);
            Assert.Equal(profile, InitialData(Bare(device)));
            // The profile text must contain the player id that the login returned.
            Assert.Contains(first.LoginResponseData.PlayerId, profile);
            // The same device without its token is the same player; another device is another one.
            Assert.Equal(first.LoginResponseData.PlayerId, LogIn(Bare(new Storage { DeviceId = device.DeviceId })).LoginResponseData.PlayerId);
            Assert.NotEqual(first.LoginResponseData.PlayerId, LogIn(Bare(new Storage())).LoginResponseData.PlayerId);
            // An unknown token is refused with code 2: the client drops it and logs in by its device.
            device.Token = "unknown";
            Assert.Equal(first.LoginResponseData.PlayerId, LogIn(Bare(device)).LoginResponseData.PlayerId);
            // After the fallback login, the storage again holds the token that the first login
            // got, in place of the unknown one.
            Assert.Equal(first.LoginResponseData.LoginToken, device.Token);
        }

        [Fact]
        public void CommandProcessedOnTheClientReachesTheServerInTheNextBatch()
        {
            int me = Me();
            // Processing the command only queues it; the server has not received it when Process
            // returns.
            _app.GetContext<GameContext>().CommandProcessor.Process(new EnableTutorialGroupInput { GroupName = "intro" });
            Assert.DoesNotContain("tutorial:group_enable", Server.ReceivedCommands(me));

            // Frames are stepped until the batch that carries the command reaches the server.
            Until(() => Server.ReceivedCommands(me).Contains("tutorial:group_enable"));
        }

        [Fact]
        public void FriendRequestsFriendsAndGifts()
        {
            // Me logs the game's player in and stores its id in the session before the other
            // client refers to that id.
            int me = Me();
            IBackendFacade other = Bare(new Storage());
            int otherId = int.Parse(LogIn(other).LoginResponseData.PlayerId);
            // The counters are registered before any action, so each final count covers the whole
            // test.
            Func<int> newRequests = Count<FriendRequests.NewFriendRequestEvent>(), downloaded = Count<FriendRequests.FriendRequestsDownloadedEvent>(),
                seen = Count<FriendRequests.FriendRequestSeenEvent>(), removed = Count<FriendRequests.FriendRequestRemovedEvent>(),
                newFriends = Count<Friends.NewFriendEvent>(), friendsDownloaded = Count<Friends.FriendsDownloadedEvent>(),
                giftSent = Count<Friends.GiftSendedEvent>(), giftClaimed = Count<Friends.GiftClaimedEvent>();

            // The other player, just logged in, already appears among the players recommended to
            // the game's player.
            Assert.Contains(Get<FriendsRecommendedGetRequest, FriendsRecommendedGetRequest.FriendRecommendedObtainedEvent>().Players, p => p.id == otherId);
            Assert.True(Post(other, new FriendProposalData { FriendId = me }).Success);
            // Proposals between the same two players are unique, so repeating one gets
            // AlreadyExists.
            Assert.Equal(GameServer.AlreadyExists, Post(other, new FriendProposalData { FriendId = me }).Error.Code);
            // The new request reaches the client only with a batch answer, so NextBatch waits for
            // the NewFriendRequest event.
            NextBatch(() => newRequests() == 1);
            // Requests are fetched by GET and loaded into the model by hand; the downloaded notice
            // is then raised once.
            _multiplayer.FriendRequests.Load(Get<FriendsRequestsGetRequest, FriendsRequestsGetRequest.FriendRequestsObtainedEvent>().FriendRequests);
            _multiplayer.FriendRequests.OnRequestsDownloaded();
            Assert.Equal(otherId, _multiplayer.FriendRequests.GetRequests().Single().Friend.Id);
            // Each server call is followed by the matching model call, so server state and client
            // events move in step.
            Assert.True(Post<FriendProposalSeenPostRequest>(new FriendProposalSeenPostRequestData { FriendId = otherId }).Success);
            _multiplayer.FriendRequests.SeenRequest(otherId);
            Assert.True(Post<FriendAcceptPostRequest>(new FriendAcceptData { FriendId = otherId }).Success);
            _multiplayer.FriendRequests.RemoveFriendRequest(otherId);
            _multiplayer.Friends.OnNewFriends();
            // The request is gone on the server: accepting it again reaches the failure path.
            ResponseData again = Post<FriendAcceptPostRequest>(new FriendAcceptData { FriendId = otherId });
            Assert.False(again.Success);
            Assert.Equal(GameServer.NotFound, again.Error.Code);

            Assert.True(Post(other, new FriendSendGiftData { FriendId = me }).Success);
            // newFriends reaches 2 only after this batch answer arrives.
            NextBatch(() => newFriends() == 2);
            // The reloaded friends list is what sets GiftReady from the gift the other player
            // sent.
            _multiplayer.Friends.LoadFriends(Get<FriendsGetRequest, FriendsGetRequest.FriendsObtainedEvent>().Friends);
            _multiplayer.Friends.OnFriendsDownloaded();
            Assert.True(_multiplayer.Friends.GetFriendById(otherId).GiftReady);
            Assert.True(Post<FriendSendGiftPostRequest>(new FriendSendGiftData { FriendId = otherId }).Success);
            _multiplayer.Friends.SendGift(otherId);
            // The gift claim goes as a batched command rather than a direct post, so the server
            // sees it only with the next batch.
            new CustomNetworkProcessor(_main.Backend).Process(new ClaimFriendGiftCommandInputData { FriendId = otherId }, null);
            _multiplayer.Friends.ClaimGift(otherId);
            NextBatch(() => Server.ReceivedCommands(me).Contains("friends:claim_gift"));
            Assert.False(Get<FriendsGetRequest, FriendsGetRequest.FriendsObtainedEvent>().Friends.Single().gift_ready);

            // newFriends is the only counter expected at 2; every other event fired once.
            Assert.Equal(new[] { 1, 1, 1, 1, 2, 1, 1, 1 }, new[] { newRequests(), downloaded(), seen(), removed(), newFriends(), friendsDownloaded(), giftSent(), giftClaimed() });
            // Someone who is already a friend no longer turns up in search results.
            Assert.DoesNotContain(Get<FriendsSearchGetRequest, FriendsSearchGetRequest.FriendSearchObtainedEvent>().Players, p => p.id == otherId);
        }

        [Fact]
        public void ConversationsAndAppMails()
        {
            int me = Me();
            IBackendFacade other = Bare(new Storage());
            LogIn(other);
            Func<int> newConversations = Count<Conversations.NewConversationsEvent>(), downloaded = Count<Conversations.ConversationsDownloadedEvent>(),
                deleted = Count<Conversations.ConversationDeletedEvent>(), newMails = Count<AppMails.NewMailsEvent>(),
                mailsDownloaded = Count<AppMails.MailsDownloadedEvent>(), mailDeleted = Count<AppMails.MailDeletedEvent>();

            // The other player opens a conversation with the game's player; the client learns of
            // it from the next batch answer.
            Assert.True(Post(other, new ConversationCreateData { RecipientId = me, Body = "Hello" }).Success);
            NextBatch(() => newConversations() == 1);
            _multiplayer.Conversations.Load(Get<ConversationsGetRequest, ConversationsGetRequest.ConversationsObtainedEvent>().Conversations);
            _multiplayer.Conversations.OnMailsDownloaded();
            ConversationData conversation = _multiplayer.Conversations.GetConversations().Single();
            Assert.True(conversation.HasUnreadedMails());
            Assert.True(Post<ConversationReplyPostRequest>(new ConversationReplyData { ConversationId = conversation.ConversationId, Body = "Hi" }).Success);
            // The mails of one conversation are fetched by passing its id to Get.
            List<ConversationMailBackendData> mails = Get<ConversationMailsGetRequest, ConversationMailsGetRequest.ConversationMailsObtainedEvent>(conversation.ConversationId).Mails;
            Assert.Equal(new[] { "Hello", "Hi" }, mails.Select(m => m.body));
            // is_for_me is true for the other player's opening mail and false for the game
            // player's reply.
            Assert.Equal(new[] { true, false }, mails.Select(m => m.is_for_me));
            // Marking the conversation seen up to its last mail time clears has_unread_mails on
            // the server.
            Assert.True(Post<ConversationSeenPostRequest>(new ConversationSeenData { ConversationId = conversation.ConversationId, LastSentAt = conversation.GetLastMailAt() }).Success);
            Assert.False(Get<ConversationsGetRequest, ConversationsGetRequest.ConversationsObtainedEvent>().Conversations.Single().has_unread_mails);
            Assert.True(Post<ConversationDeletePostRequest>(new ConversationDeleteData { ConversationId = conversation.ConversationId }).Success);
            _multiplayer.Conversations.DeleteConversation(conversation.ConversationId);
            Assert.Empty(Get<ConversationsGetRequest, ConversationsGetRequest.ConversationsObtainedEvent>().Conversations);

            // A system mail from the operator's tool.
            Send("/operator/mail", new JObject { ["PlayerId"] = me, ["Name"] = "Welcome", ["DefId"] = 1, ["RewardType"] = "Currencies", ["RewardId"] = "Gems", ["RewardAmount"] = 5 });
            // Send posts straight to the server, outside any game client, and the mail reaches the
            // client through the next batch.
            NextBatch(() => newMails() == 1);
            _multiplayer.AppMails.Load(Get<AppMailsGetRequest, AppMailsGetRequest.AppMailsObtainedEvent>().AppMails);
            _multiplayer.AppMails.OnMailsDownloaded();
            AppMailData mail = _multiplayer.AppMails.GetMails().Single();
            Assert.True(Post<MailSeenPostRequest>(new MailSeenPostRequestData { MailId = mail.MailId }).Success);
            _multiplayer.AppMails.SeenMail(mail.MailId);
            // The claim goes as a batched command, so the stored mail shows as claimed only after
            // the next batch.
            new CustomNetworkProcessor(_main.Backend).Process(new ClaimMailCommandInputData { MailId = mail.MailId }, null);
            NextBatch(() => Server.ReceivedCommands(me).Contains("mails:claim"));
            AppMailBackendData stored = Get<AppMailsGetRequest, AppMailsGetRequest.AppMailsObtainedEvent>().AppMails.Single();
            // The stored mail keeps the reward amount and def id from the operator post and
            // records both seen and claimed.
            Assert.True(stored.seen && stored.claimed && stored.reward_amount == 5 && stored.def_id == 1);
            Assert.True(Post<MailDeletePostRequest>(new MailDeletePostRequestData { MailId = mail.MailId }).Success);
            _multiplayer.AppMails.DeleteMail(mail.MailId);
            Assert.Empty(Get<AppMailsGetRequest, AppMailsGetRequest.AppMailsObtainedEvent>().AppMails);

            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { newConversations(), downloaded(), deleted(), newMails(), mailsDownloaded(), mailDeleted() });
        }

        [Fact]
        public void GuildApplicationsAndQuests()
        {
            // The game's player must be logged in before it creates the guild below.
            Me();
            IBackendFacade first = Bare(new Storage()), second = Bare(new Storage());
            int firstId = int.Parse(LogIn(first).LoginResponseData.PlayerId), secondId = int.Parse(LogIn(second).LoginResponseData.PlayerId);
            Func<int> removed = Count<GuildApplicationsModel.ApplicationRemovedEvent>(), started = Count<GuildQuestsModel.QuestStartedEvent>(),
                locked = Count<GuildQuestsModel.QuestLockChangedEvent>(), canceled = Count<GuildQuestsModel.QuestCanceledEvent>();

            Assert.True(Post<CreateGuildPostRequest>(new CreateGuildInput { Name = "Whiskers", Description = "Cats" }).Success);
            // The new guild's id is read from the raw search JSON by matching its name.
            int guildId = (int) JObject.Parse(Get("v1/guild/search"))["data"].Single(g => (string) g["name"] == "Whiskers")["id"];
            Assert.True(Post(first, new SendApplicationInput { GuildId = guildId }).Success);
            Assert.True(Post(second, new SendApplicationInput { GuildId = guildId }).Success);
            // Applications are fetched for this guild id and loaded into the model, which then
            // holds both of them.
            _multiplayer.GuildApplicationsModel.Load(Get<GuildApplicationsGetRequest, GuildApplicationsGetRequest.GuildApplicationsObtainedEvent>(guildId).Applications);
            Assert.Equal(2, _multiplayer.GuildApplicationsModel.GetApplications().Count);
            Assert.True(Post<AcceptApplicationPostRequest>(new AcceptApplicationInput { GuildId = guildId, PlayerId = firstId }).Success);
            // Each accept or reject on the server is followed by a local RemoveApplication, which
            // gives the removed count of 2.
            _multiplayer.GuildApplicationsModel.RemoveApplication(firstId);
            Assert.True(Post<RejectApplicationPostRequest>(new RejectApplicationInput { GuildId = guildId, PlayerId = secondId }).Success);
            _multiplayer.GuildApplicationsModel.RemoveApplication(secondId);
            Assert.Empty(Get<GuildApplicationsGetRequest, GuildApplicationsGetRequest.GuildApplicationsObtainedEvent>(guildId).Applications);
            // The accepted player is now listed among the guild members.
            Assert.Contains(Get<GuildMembersGetRequest, GuildMembersGetRequest.GuildMembersObtainedEvent>().Members, m => m.player.id == firstId);

            // The quests of the GuildQuests sheet, as the guild holds them.
            _multiplayer.GuildQuestsModel.Load(Get<GuildQuestsGetRequest, GuildQuestsGetRequest.GuildQuestsObtainedEvent>().Quests);
            // The first quest the server returns is used, and its id picks it out again in later
            // lookups.
            int questId = _multiplayer.GuildQuestsModel.GetQuests().First().QuestId;
            // One slot for the first player; the hero numbers only have to come back unchanged, as
            // the HeroInstId check shows.
            var squad = new List<QuestSquadSlot> { new QuestSquadSlot { Id = 1, HeroInstId = 7, HeroDefId = 3, HeroLevel = 2, PlayerId = firstId } };
            Assert.True(Post<StartQuestPostRequest>(new StartQuestInput { QuestId = questId, Squad = squad }).Success);
            _multiplayer.GuildQuestsModel.StartQuest(questId, squad);
            Assert.True(Post<LockQuestPostRequest>(new LockQuestInput { QuestId = questId }).Success);
            _multiplayer.GuildQuestsModel.ChangeLockQuest(questId);
            GuildQuestBackendData quest = Get<GuildQuestsGetRequest, GuildQuestsGetRequest.GuildQuestsObtainedEvent>().Quests.First(q => q.QuestId == questId);
            Assert.True(quest.Locked && quest.Squad.Single().HeroInstId == 7);
            Assert.True(Post<CancelQuestPostRequest>(new CancelQuestInput { QuestId = questId }).Success);
            _multiplayer.GuildQuestsModel.CancelQuest(questId);
            // Cancelling empties the quest's squad on the server.
            Assert.Empty(Get<GuildQuestsGetRequest, GuildQuestsGetRequest.GuildQuestsObtainedEvent>().Quests.First(q => q.QuestId == questId).Squad);
            // An id of -1 matches no quest, so cancelling it answers NotFound.
            Assert.Equal(GameServer.NotFound, Post<CancelQuestPostRequest>(new CancelQuestInput { QuestId = -1 }).Error.Code);

            Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { removed(), started(), locked(), canceled() });
        }

        [Fact]
        public void UnpaidPurchaseGrantsNothingAndAPaidOneIsClaimed()
        {
            int me = Me();
            // The catalogue from the products sheet that the server serves, as the game builds it.
            DefinitionsLoader definitions = new DefinitionsLoader(_main.GameSettings) { DefinitionsToDownload = DefinitionsModel.DefinitionsToDownloadStatic };
            definitions.Init(ApplicationContextComponent.RootBehaviour, _main.DefinitionStorage);
            definitions.Load();
            Until(() => !definitions.IsWorking(), definitions.Tick);
            List<ProductDefData> products = _app.GetContext<GameContext>().DefinitionsModel.ProductsDefModel.GetDefinitions();
            // One consumable product is set up per definition, keyed and named by its google_id
            // and priced from price_eur.
            _main.PaymentsModel.Init();
            _main.PaymentsModel.SetProducts(products.Select(p => new Libraries.Payments.ProductDefinition
                { Id = p.google_id, Name = p.google_id, Price = p.price_eur.ToString(), Type = UnityEngine.Purchasing.ProductType.Consumable }).ToList());
            int failed = 0, verified = 0;
            _main.EventAggregator.Register<PurchaseFailedEvent>(e => failed++);
            _main.EventAggregator.Register<PurchaseVerifiedEvent>(e => verified++);

            // The reference id is "CS" followed by the product's def id; a def id of 3 gives
            // "CS3".
            _main.PaymentsModel.PurchaseProduct(products[0].google_id, "CS" + products[0].def_id);
            // With no store payment recorded, the purchase fails and the server keeps no payment.
            Until(() => failed == 1);
            Assert.Equal(0, verified);
            Assert.Empty(Get<PaymentsGetRequest, PaymentsGetRequest.PaymentsObtainedEvent>().Payments);

            // Only a test may say that the store paid: the purchase that the client created becomes an unclaimed payment.
            Server.Pay(me, products[0].google_id);
            PaymentBackendData payment = Get<PaymentsGetRequest, PaymentsGetRequest.PaymentsObtainedEvent>().Payments.Single();
            // The payment carries the reference id that the client sent with the purchase.
            Assert.Equal("CS" + products[0].def_id, payment.ReferenceId);
            new CustomNetworkProcessor(_main.Backend).Process(new ClaimPaymentCommandInputData { PaymentId = payment.Id }, null);
            // The claim reaches the server with the next batch, and after that the payment list is
            // empty.
            NextBatch(() => Server.ReceivedCommands(me).Contains("payments:claim"));
            Assert.Empty(Get<PaymentsGetRequest, PaymentsGetRequest.PaymentsObtainedEvent>().Payments);
        }

        [Fact]
        public void VerificationRefusesEveryReceiptSoNoPurchaseIsGranted()
        {
            string me = Me().ToString();
            // This test calls the payments endpoint under the server's base URL directly, without
            // the payments model.
            var messaging = new Libraries.Payments.PaymentsMessaging(ApplicationContextComponent.RootBehaviour);
            messaging.Init(new Libraries.Payments.PaymentsConfig { ApiUrl = Server.BaseUrl + "/payments", TargetStore = Libraries.Payments.Store.GooglePlay });
            int created = 0, verified = 0, failed = 0;
            messaging.PurchaseCreatedEvent += (sender, e) => created++;
            messaging.PurchaseVerifiedEvent += (sender, e) => verified++;
            messaging.ErrorOccurredEvent += (sender, e) => failed++;

            messaging.CreatePurchase(me, "gems_small", "CS1", 0.99m, "EUR");
            // Creating the purchase succeeds before any verification is tried.
            Until(() => created == 1);
            // The receipt is a JSON object with an empty json field and a signature; the server
            // refuses it, which raises ErrorOccurred.
            messaging.VerifyPurchase("{\"json\":\"{}\",\"signature\":\"signed\"}", me, "gems_small", 0.99m, "EUR");
            Until(() => failed == 1);

            Assert.Equal(0, verified);
            // Nothing was verified, and the player has no payment on the server.
            Assert.Empty(Get<PaymentsGetRequest, PaymentsGetRequest.PaymentsObtainedEvent>().Payments);
        }

        private static GameServer StartServer()
        {
            // Binding port 0 lets the system pick a free loopback port; the port is read and
            // released so the server can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            // The server loads its sheets from the repository's Resources/Definitions folder.
            GameServer server = new GameServer(port, Path.Combine(Player.RepositoryRoot, "Resources", "Definitions"));
            server.Start();
            return server;
        }

        private static void Send(string path, JObject body)
        {
            // Posts a raw JSON body straight to a server path, blocks on the result, and disposes
            // the response unread.
            using (var client = new System.Net.Http.HttpClient())
            {
                client.PostAsync(Server.BaseUrl + path, new System.Net.Http.StringContent(body.ToString())).Result.Dispose();
            }
        }

        private IBackendFacade Bare(Storage storage)
        {
            // Builds a client on the given storage with no game contexts, and adds it to _backends
            // so Until ticks it.
            IBackendFacade backend = new BackendFacade(storage, storage, new RequestFactory(ApplicationContextComponent.RootBehaviour), new JsonParserPolymorph(), new JsonParserPolymorph());
            _backends.Add(backend);
            return backend;
        }

        /// <summary>The game's own player logs in through MainContext's backend; the session keeps its id, as LoginToBackend does.</summary>
        private int Me() => _main.Session.playerId = int.Parse(LogIn(_main.Backend).LoginResponseData.PlayerId);

        private PlayerLoggedEventArgs LogIn(IBackendFacade backend)
        {
            // Fetches the initial URLs first and logs in only after they arrive, waiting on each
            // with Until; a login error fails the test with the backend's message.
            UrlsObtainedEventArgs urls = null;
            PlayerLoggedEventArgs logged = null;
            backend.UrlsObtained += (sender, e) => urls = e;
            backend.GetInitialUrls(Server.BaseUrl + "/urls", StoreType.GooglePlay, "1.0");
            Until(() => urls != null);
            backend.PlayerLogged += (sender, e) => logged = e;
            backend.Login(LoginType.guest, StoreType.GooglePlay, "1.0", null, "dallemex");
            Until(() => logged != null);
            Assert.False(logged.WasError, logged.Message);
            return logged;
        }

        /// <summary>The player's initial data bodies, in the order they came.</summary>
        private string InitialData(IBackendFacade backend)
        {
            List<string> bodies = new List<string>();
            bool all = false;
            LogIn(backend);
            // Only the Data field of each loaded body is kept.
            backend.DataLoaded += (sender, e) => bodies.Add(JObject.Parse(e.Data)["Data"].ToString());
            backend.AllDataLoaded += (sender, e) => all = true;
            backend.LoadInitialData();
            Until(() => all);
            // Sorting before joining makes the text independent of the order in which the data
            // sets arrived.
            return string.Join("\n", bodies.OrderBy(b => b));
        }

        private Func<int> Count<TEvent>() where TEvent : IEvent
        {
            // Registers a counter that stays on the Multiplayer aggregator and returns a reader of
            // its current value.
            int count = 0;
            _multiplayer.EventAggregator.Register<TEvent>(e => count++);
            return () => count;
        }

        private TEvent Get<TRequest, TEvent>(int id = 0) where TRequest : BackendRequest where TEvent : struct, IEvent
        {
            // The event is a struct, so a nullable shows whether it arrived; the one-shot handler
            // is registered before the GET is sent, and id is passed to the request.
            TEvent? obtained = null;
            _multiplayer.EventAggregator.RegisterOnce<TEvent>(e => obtained = e);
            _multiplayer.BackendRequestsModel.SendGetRequest<TRequest>(id);
            Until(() => obtained != null);
            return obtained.Value;
        }

        private string Get(string path)
        {
            string body = null;
            // A raw GET through the game's backend that returns the response body text.
            _main.Backend.SendApiGetRequest(path, (sender, e) => body = e.ResponseData);
            Until(() => body != null);
            return body;
        }

        private ResponseData Post<TRequest>(IPostCommandInputData data) where TRequest : BackendRequest
        {
            ResponseData response = null;
            // Posts as the game's player through the Multiplayer request model and waits for the
            // response.
            _multiplayer.BackendRequestsModel.SendPostCommand<TRequest>(data, (sender, e) => response = e.Response);
            Until(() => response != null);
            return response;
        }

        private ResponseData Post(IBackendFacade backend, IPostCommandInputData data)
        {
            ResponseData response = null;
            // Posts as the given bare client and waits for the response.
            backend.SendApiPostCommand(data, (sender, e) => response = e.Response);
            Until(() => response != null);
            return response;
        }

        /// <summary>A command processed on the client makes the next batch, whose answer brings the server's pushes.</summary>
        private void NextBatch(Func<bool> done)
        {
            // The tutorial command serves only to trigger a batch.
            _app.GetContext<GameContext>().CommandProcessor.Process(new EnableTutorialGroupInput { GroupName = "intro" });
            Until(done);
        }

        /// <summary>Runs frames of the player loop, each ticking the contexts and the bare clients.</summary>
        private void Until(Func<bool> done, Action tick = null)
        {
            // Stops after 1200 frames, 40 simulated seconds at 1/30 s each, even if done never
            // becomes true.
            for (int frame = 0; frame < 1200 && !done(); frame++)
            {
                Runtime.Step(1 / 30f);
                _app.TickUpdate();
                // The optional tick runs after the application's tick, for helpers such as the
                // definition loader.
                tick?.Invoke();
                // Skip(1) leaves out the game's own backend at index 0.
                foreach (IBackendFacade backend in _backends.Skip(1))
                {
                    backend.Update(Time.deltaTime);
                }
            }
        }
    }
}
