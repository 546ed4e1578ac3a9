/*
 * Builds and wires the game-side module. Init creates the definitions model, every game model, the
 * models parser and the device store, registers all player commands, and subscribes once to three
 * startup events. Models hook back in through RegisterGameModel, RegisterEnvelope and
 * RegisterSessionModel, which feed the shared container, the envelope parse map and the session
 * store. OnAllContextsAdded loads saved progress and announces which definitions to download. The
 * start event then runs Start, which prepares definitions, loads and starts every model, requests
 * their sprites and passes products to payments.
 */
using DalleMex.CatsApplication;
using DalleMex.CatsApplication.ApplicationFlow;
using DalleMex.Common;
using DalleMex.GameSettings;
using static DalleMex.Preloader.LoginToBackend;
using System;
using System.Collections.Generic;

namespace DalleMex.Game
{
    public class GameContext : ModuleContext<CatsApplication.CatsApplication>, IUnityUpdateContext, IGameContext
    {
        //models
        public HeroModel HeroModel;
        public WeaponModel WeaponModel;
        public ShardModel ShardModel;
        public ItemModel ItemModel;
        public CampaignModel CampaignModel;
        public DungeonModel DungeonModel;
        public TowerModel TowerModel;
        public CurrencyModel CurrencyModel;
        public PlayerModel PlayerModel;
        public TutorialModel TutorialModel;
        public GachasModel GachasModel;
        public OffersModel OffersModel;
        public MarketsModel MarketsModel;
        public RewardsModel RewardsModel;
        public PlayerIconsModel PlayerIconsModel;
        public PlayerStatsModel PlayerStatsModel;
        public PriceModel PriceModel;
        
        //readonly models
        public IHeroModel HeroModelReadOnly => HeroModel;
        /// <summary>
        /// Each read-only property returns the same instance as its writable member, typed as its
        /// interface, and is null until Init has built that model.
        /// </summary>
        public IWeaponModel WeaponModelReadOnly => WeaponModel;
        public IShardModel ShardModelReadOnly => ShardModel;
        public IItemModel ItemModelReadOnly => ItemModel;
        public ICampaignModel CampaignModelReadOnly => CampaignModel;
        public IDungeonModel DungeonModelReadOnly => DungeonModel;
        public ITowerModel TowerModelReadOnly => TowerModel;
        public ICurrencyModel CurrencyModelReadOnly => CurrencyModel;
        public IPlayerModel PlayerModelReadOnly => PlayerModel;
        public ITutorialModel TutorialModelReadOnly => TutorialModel;
        public IGachasModel GachasModelReadOnly => GachasModel;
        public IOffersModel OffersModelReadOnly => OffersModel;
        public IMarketsModel MarketsModelReadOnly => MarketsModel;
        public INotificationModel NotificationModelReadOnly => NotificationModel;
        public IRewardsModel RewardsModelReadOnly => RewardsModel;
        public IPlayerIconsModel PlayerIconsModelReadOnly => PlayerIconsModel;
        public IPlayerStatsModel PlayerStatsModelReadOnly => PlayerStatsModel;
        public ConversationsModel ConversationsModel { get; private set; }
        public IConversationsModel ConversationsModelReadOnly => ConversationsModel;
        public AppMailsModel AppMailsModel { get; private set; }
        public IAppMailsModel AppMailsModelReadOnly => AppMailsModel;
        public IPriceModel PriceModelReadOnly => PriceModel;
        
        
        /// <summary>
        /// Created in DefineCommands during Init, together with every command type this context can
        /// run.
        /// </summary>
        public CommandProcessor<GameContext> CommandProcessor { get; private set; }
        public Libraries.Backend.BackendTime BackendTime { get; private set; }
        
        
        public NotificationModel NotificationModel { get; private set;}
        public DefinitionsModel DefinitionsModel { get; private set; }
        /// <summary>
        /// Not started in Init; it starts only when a LoginSuccessfulEvent reaches
        /// OnConnectingSuccessful.
        /// </summary>
        public HeartBeat HeartBeat;
        /// <summary>
        /// Start calls its OnStart right after DefinitionsModel.OnStart, so it works on definitions
        /// that are already started.
        /// </summary>
        private DefinitionTransformer DefinitionTransformer { get; set; }
        
        //global models
        public FriendsModel FriendsModel;
        public FriendRequestModel FriendRequestModel;
        public SentRequestModel SentRequestModel;
        public IFriendsModel FriendsModelReadOnly => FriendsModel;
        public IFriendRequestModel FriendRequestModelReadOnly => FriendRequestModel;
        public ISentRequestModel SentRequestModelReadOnly => SentRequestModel;
        
        public ProductsModel ProductsModel { get; private set; }
        public SeedModel SeedModel;
        public GameModelsParser GameModelsParser;
        public IModelsDeviceStore ModelsDeviceStore { get; private set; }
        public ISession Session;
        
        public GameSettings.GameSettings GameSettings => _mainContext.GameSettings;
        public InstanceIdModel InstanceIdModel { get; private set; }
        
        /// <summary>
        /// Maps each envelope key to its type, is filled by RegisterEnvelope and is handed to the
        /// initial data parser in Init; Dictionary.Add throws on a repeated key.
        /// </summary>
        private readonly Dictionary<object, Type> _parseMap =new Dictionary<object, Type>();
        /// <summary>
        /// Owns ticking and disposal for the models parser, the events logger and every model
        /// passed to RegisterGameModel.
        /// </summary>
        private ModelsContainer _modelsContainer;
        private MainContext _mainContext;
        /// <summary>
        /// Session models by key; the same instance is given to GameModelsParser and is read by
        /// GetSessionModel.
        /// </summary>
        private ModelsStore _modelsStore;
        public List<GameModel> GameModels { get; private set; }
        public EventsLogger EventsLogger;

        protected override void Init()
        {
            // The container must exist before the parser and the logger are added to it further
            // down.
            _modelsContainer = new ModelsContainer();
            _mainContext = _commonApplication.GetContext<MainContext>();
            Session = _mainContext.Session;
            BackendTime = _mainContext.Backend.BackendTime;

            Libraries.Backend.IJsonParser jsonParser = new Libraries.Backend.JsonParserPolymorph();
            _modelsStore = new ModelsStore();
            // The parser receives this context and the same _modelsStore that RegisterSessionModel
            // fills, so parsed data and session models share one store.
            GameModelsParser = new GameModelsParser(_mainContext.EventAggregator, this, _modelsStore, _mainContext.InitialDataParser, jsonParser);
            _modelsContainer.AddDisposable(GameModelsParser);
            
            // && binds tighter than ||, so the test reads (Game && OnlineGame) || Server ||
            // VisualServer || Bot || AnimationViewer. For example, Game true with OnlineGame false
            // and the other flags false selects GameModelsDeviceStore; the same settings with Bot
            // true select DummyDeviceStore.
            if (_mainContext.GameSettings.Game && _mainContext.GameSettings.OnlineGame
                || _mainContext.GameSettings.Server || _mainContext.GameSettings.VisualServer ||
                _mainContext.GameSettings.Bot || _mainContext.GameSettings.AnimationViewer)
            {
                ModelsDeviceStore = new DummyDeviceStore();
            }
            else
            {
                ModelsDeviceStore = new GameModelsDeviceStore(_mainContext.LocalStore, GameModelsParser);
            }
            
            //Load definitions
            DefinitionsModel = new DefinitionsModel(_mainContext.DefinitionStorage,_mainContext.TablesStorage);
            DefinitionTransformer = new DefinitionTransformer(DefinitionsModel, _mainContext.DefinitionStorage);
            // Created before any model is built, because RegisterGameModel appends to this list.
            GameModels = new List<GameModel>();
            
            InstanceIdModel = new InstanceIdModel(this);
            ConversationsModel = new ConversationsModel(this);
            AppMailsModel = new AppMailsModel(this);
            NotificationModel = new NotificationModel(this, _mainContext.LocalStore);
            ItemModel = new ItemModel(this);
            WeaponModel = new WeaponModel(this);
            HeroModel = new HeroModel(this);
            CampaignModel = new CampaignModel(this);
            DungeonModel = new DungeonModel(this);
            TowerModel = new TowerModel(this);
            CurrencyModel = new CurrencyModel(this);
            ShardModel = new ShardModel(this);
            PlayerModel = new PlayerModel(this);
            TutorialModel = new TutorialModel(this);
            GachasModel = new GachasModel(this);
            // HeartBeat takes the backend and the tracking model from the main context.
            HeartBeat = new HeartBeat(this, _mainContext.Backend, _mainContext.TrackingModel);
            RewardsModel = new RewardsModel(this);
            ProductsModel = new ProductsModel(this);
            PriceModel = new PriceModel(this);
            OffersModel = new OffersModel(this);
            MarketsModel = new MarketsModel(this);
            PlayerIconsModel = new PlayerIconsModel(this);
            PlayerStatsModel = new PlayerStatsModel(this);
            
            FriendsModel = new FriendsModel(this);
            FriendRequestModel = new FriendRequestModel(this);
            SentRequestModel = new SentRequestModel(this);
            SeedModel = new SeedModel(this);

            // Added to the container so that Dispose releases it with the models.
            EventsLogger = new EventsLogger(EventAggregator);
            _modelsContainer.AddDisposable(EventsLogger);

            // The map goes to the initial data parser only after every model above has been
            // constructed.
            _mainContext.InitialDataParser.AddMap(_parseMap);
            DefineCommands();
            
            // Each startup handler is registered once at high priority, and Dispose unregisters
            // all three.
            _mainContext.EventAggregator.RegisterOnce<StartMainAndGameContextRequestedEvent>(OnCanStartMainAndGameContext, HandlerPriority.HIGH);
            _mainContext.EventAggregator.RegisterOnce<ProgressLoadedEvent>(OnProgressLoaded, HandlerPriority.HIGH);
            _mainContext.EventAggregator.RegisterOnce<LoginSuccessfulEvent>(OnConnectingSuccessful, HandlerPriority.HIGH);
        }

        private void OnConnectingSuccessful(LoginSuccessfulEvent evt)
        {
            HeartBeat.Start();
        }

        private void OnProgressLoaded(ProgressLoadedEvent evt)
        {
            // Requires a PlayerSessionModel stored under "player" before progress loads, because
            // the as cast gives null for a missing key or a different type.
            PlayerSessionModel playerSessionModel = GetSessionModel("player") as PlayerSessionModel;
            // Republishes the player's start id as its own event once progress has loaded.
            _mainContext.EventAggregator.Trigger(new StartIdObtainedEvent
            {
                StartId = playerSessionModel.GetStartId()
            });
        }

        private void DefineCommands()
        {
            CommandProcessor = new CommandProcessor<GameContext>(this);
            CustomNetworkProcessor networkCommandProcessor = new CustomNetworkProcessor(_mainContext.Backend);
            // The network processor is injected before any command is added, so every command
            // registered below shares it.
            CommandProcessor.InjectNetworkProcessor(networkCommandProcessor);
            
            //add here your commands
            CommandProcessor.AddCommand<StoreCommandInputData, StoreCommand>();
            // Each line binds one input data type to the command type that processes it, so a new
            // command needs both types and one line here.
            CommandProcessor.AddCommand<ResetCommandInputData, ResetCommand>();
            CommandProcessor.AddCommand<HeartBeatCommandInputData, HeartBeatCommand>();
            CommandProcessor.AddCommand<DeleteNotificationsInput, DeleteNotificationsCommand>();
            CommandProcessor.AddCommand<SetStartDataInput, SetStartDataCommand>();
            CommandProcessor.AddCommand<ChangePlayerNameInput, ChangePlayerNameCommand>();
            CommandProcessor.AddCommand<ChangePlayerAvatarInput, ChangePlayerAvatarCommand>();
            CommandProcessor.AddCommand<EnableTutorialGroupInput, EnableTutorialGroupCommand>();
            CommandProcessor.AddCommand<DisableTutorialGroupInput, DisableTutorialGroupCommand>();
            CommandProcessor.AddCommand<UnlockLocationInputData, UnlockLocationCommand>();
            CommandProcessor.AddCommand<SeenLocationInputData, SeenLocationCommand>();
            CommandProcessor.AddCommand<StartGachaTimerInput, StartGachaTimerCommand>();
            CommandProcessor.AddCommand<AddRandomItemCommandInputData, AddRandomItemCommand>();
            CommandProcessor.AddCommand<EquipAllCommandInputData, EquipAllItemCommand>();
            CommandProcessor.AddCommand<EquipItemCommandInputData, EquipItemCommand>();
            CommandProcessor.AddCommand<UnEquipAllCommandInputData, UnEquipAllItemCommand>();
            CommandProcessor.AddCommand<UnEquipItemCommandInputData, UnEquipItemCommand>();
            CommandProcessor.AddCommand<SellItemCommandInputData, SellItemCommand>();
            CommandProcessor.AddCommand<UpgradeItemCommandInputData, UpgradeItemCommand>();
            CommandProcessor.AddCommand<DisassembleItemCommandInputData, DisassembleItemCommand>();
            CommandProcessor.AddCommand<CraftItemCommandInputData, CraftItemCommand>();
            CommandProcessor.AddCommand<UpgradeWeaponsStorageCommandInputData, UpgradeWeaponsStorageCommand>();
            CommandProcessor.AddCommand<AddRandomWeaponCommandInputData, AddRandomWeaponCommand>();
            CommandProcessor.AddCommand<EquipWeaponCommandInputData, EquipWeaponCommand>();
            CommandProcessor.AddCommand<UnEquipWeaponCommandInputData, UnEquipWeaponCommand>();
            CommandProcessor.AddCommand<SellWeaponCommandInputData, SellWeaponCommand>();
            CommandProcessor.AddCommand<UpgradeWeaponCommandInputData, UpgradeWeaponCommand>();
            CommandProcessor.AddCommand<AddRandomShardCommandInputData, AddRandomShardCommand>();
            CommandProcessor.AddCommand<SummonFromShardCommandInputData, SummonFromShardCommand>();
            CommandProcessor.AddCommand<SellShardCommandInputData, SellShardCommand>();
            CommandProcessor.AddCommand<FreeGachaSummonCommandInputData, FreeGachaSummonCommand>();
            CommandProcessor.AddCommand<GachaSummonCommandInputData, GachaSummonCommand>();
            CommandProcessor.AddCommand<LevelUpHeroCommandInputData, LevelUpHeroCommand>();
            CommandProcessor.AddCommand<AdvanceHeroCommandInputData, AdvanceHeroCommand>();
            CommandProcessor.AddCommand<EvolveHeroCommandInputData, EvolveHeroCommand>();
            CommandProcessor.AddCommand<DisassembleHeroCommandInputData, DisassembleHeroCommand>();
            CommandProcessor.AddCommand<UpgradeHeroesStorageCommandInputData, UpgradeHeroesStorageCommand>();
            CommandProcessor.AddCommand<ChangeHeroLockCommandInputData, ChangeHeroLockCommand>();
            CommandProcessor.AddCommand<HeroUpgradeItemCommandInputData, HeroUpgradeItemCommand>();
            CommandProcessor.AddCommand<SetCampaignSquadInput, SetCampaignSquadCommand>();
            CommandProcessor.AddCommand<CampaignStageStartInput, CampaignStageStartCommand>();
            CommandProcessor.AddCommand<CampaignStageWonInput, CampaignStageWonCommand>();
            CommandProcessor.AddCommand<CampaignStageLostInput, CampaignStageLostCommand>();
            CommandProcessor.AddCommand<CampaignStageResetInput, CampaignStageResetCommand>();
            CommandProcessor.AddCommand<CampaignStageDoubleResetInput, CampaignStageDoubleResetCommand>();
            CommandProcessor.AddCommand<CampaignAddLootInput, CampaignAddLootCommand>();
            CommandProcessor.AddCommand<ClaimCampaignRewardsInput, ClaimCampaignRewardsCommand>();
            CommandProcessor.AddCommand<DoubleClaimCampaignRewardsInput, DoubleClaimCampaignRewardsCommand>();
            CommandProcessor.AddCommand<SkipResetCooldownInput, SkipResetCooldownCommand>();
            CommandProcessor.AddCommand<CampaignStartBossStageInput, CampaignStartBossStageCommand>();
            CommandProcessor.AddCommand<CampaignSetStageInput, CampaignSetStageCommand>();
            CommandProcessor.AddCommand<DungeonFightInput, DungeonFightCommand>();
            CommandProcessor.AddCommand<ClaimDungeonRewardsInput, ClaimDungeonRewardsCommand>();
            CommandProcessor.AddCommand<TowerFightInput, TowerFightCommand>();
            CommandProcessor.AddCommand<ClaimTowerRewardsInput, ClaimTowerRewardsCommand>();
            CommandProcessor.AddCommand<ClaimTowerChestRewardsInput, ClaimTowerChestRewardsCommand>();
            CommandProcessor.AddCommand<GiveOfferRewardsCommandInputData, OfferBuyCommand>();
            CommandProcessor.AddCommand<CreateMarketInput, CreateMarketCommand>();
            CommandProcessor.AddCommand<RefreshMarketInput, RefreshMarketCommand>();
            CommandProcessor.AddCommand<RefreshMarketFreeInput, RefreshMarketFreeCommand>();
            CommandProcessor.AddCommand<BuyMarketItemInput, BuyMarketItemCommand>();
            CommandProcessor.AddCommand<ClaimMailCommandInputData, ClaimMailCommand>();
            CommandProcessor.AddCommand<ClaimFriendGiftCommandInputData, ClaimFriendGiftCommand>();
            CommandProcessor.AddCommand<GuildDonationCommandInputData, GuildDonationCommand>();
            CommandProcessor.AddCommand<GuildQuestClaimCommandInputData, GuildQuestClaimCommand>();
            CommandProcessor.AddCommand<GuildRefreshQuestsCommandInputData, GuildRefreshQuestsCommand>();
            CommandProcessor.AddCommand<ClaimPaymentCommandInputData, ClaimPaymentCommand>();
        }

        public void OnAllContextsAdded()
        {
            Log.Debug("Initializing GameContext: init progress from local store");
            // Saved progress is loaded before the definitions download is announced. In the
            // online, server, bot and viewer modes chosen in Init, this load goes to
            // DummyDeviceStore.
            ModelsDeviceStore.LoadFromLocalStore();

            // Listeners receive the list of definitions that DefinitionsModel still has to
            // download.
            _mainContext.EventAggregator.Trigger(new DefinitionsToLoadEvent()
            {
                DefinitionsToDownload = DefinitionsModel.DefinitionsToDownload
            });
        }

        private void OnCanStartMainAndGameContext(StartMainAndGameContextRequestedEvent evt)
        {
           Start();
        }

        private void Start()
        {
            // Definitions are started first, because the models started below may read them.
            DefinitionsModel.OnStart(this);
            DefinitionTransformer.OnStart();
            // The first pass loads session data for all models. Every model's data is therefore in
            // place before any model's RegisterEvents or Start runs in the second pass.
            foreach (GameModel gameModel in GameModels)
            {
                gameModel.LoadSessionData();
            }

            foreach (GameModel gameModel in GameModels)
            {
                gameModel.RegisterEvents();
                gameModel.Start();

                // A model that returns null has nothing to preload. Each path in a list becomes
                // one SpriteRequestedEvent.
                List<string> toPreload = gameModel.GetAssetsToPreload();
                if (toPreload != null)
                {
                    foreach (string path in toPreload)
                    {
                        _mainContext.EventAggregator.Trigger(new SpriteRequestedEvent {Id = path});
                    }
                }
            }
            
            // Converts every product definition into a payments product and hands the whole list
            // over in one call after the loop.
            List<ProductDefData> productsDefData = DefinitionsModel.ProductsDefModel.GetDefinitions();
            List<Libraries.Payments.ProductDefinition> tmpProducts = new List<Libraries.Payments.ProductDefinition>();
            foreach (ProductDefData productDefData in productsDefData)
            {
                // google_id is used as both Id and Name, price_eur is turned into text with
                // ToString, and every product is typed Consumable.
                Libraries.Payments.ProductDefinition tmp = new Libraries.Payments.ProductDefinition()
                {
                    Id = productDefData.google_id,
                    Name = productDefData.google_id,
                    Price = productDefData.price_eur.ToString(),
                    Type = UnityEngine.Purchasing.ProductType.Consumable,
                    
                };
                
                tmpProducts.Add(tmp);
            }
            
            _mainContext.PaymentsModel.SetProducts(tmpProducts);
        }

        public void RegisterGameModel(GameModel gameModel)
		{
            // A registered model is listed for Start and also ticked and disposed through the
            // container.
            GameModels.Add(gameModel);
			_modelsContainer.AddTickable(gameModel);
			_modelsContainer.AddDisposable(gameModel);
		}

		public void RegisterEnvelope(string key, Type envelopeType)
		{
			// Registering the same key twice throws, because Dictionary.Add rejects duplicates.
			_parseMap.Add(key, envelopeType);
		}
        
        public void RegisterSessionModel(string key, ISessionModel sessionModel)
		{
            // Models stored here are what GameModelsParser and GetSessionModel work with.
            _modelsStore.AddModel(key, sessionModel);
		}

        public ISessionModel GetSessionModel(string idModel)
        {
            return _modelsStore.GetModel(idModel);
        }
        
        
        public void TickUpdate()
        {
            // Ticks every model added through RegisterGameModel, plus anything else the container
            // holds as tickable.
            _modelsContainer.Tick();
        }

        public override void Dispose()
        {
            // Disposes everything in the container, then removes the three startup handlers,
            // including any whose once-only registration was never triggered.
            _modelsContainer.Dispose();
            _mainContext.EventAggregator.Unregister<StartMainAndGameContextRequestedEvent>(OnCanStartMainAndGameContext);
            _mainContext.EventAggregator.Unregister<ProgressLoadedEvent>(OnProgressLoaded);
            _mainContext.EventAggregator.Unregister<LoginSuccessfulEvent>(OnConnectingSuccessful);
        }
    }
}
