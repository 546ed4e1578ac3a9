using System.Collections.Generic;
using DalleMex.Common;
using UnityEngine;
using System.Threading;
using System.Globalization;
using DalleMex.FightCore;
using DalleMex.Libraries.Backend;
using DalleMex.Libraries.Logging;
using DalleMex.Libraries.Logging.Writers;
using DalleMex.GameSettings;

namespace DalleMex.CatsApplication
{    
    /// <summary>
    /// Root context where all models should be available.
    /// </summary>
    public class MainContext : ModuleContext<CatsApplication>, IUnityUpdateContext
    {
        #region Constructors

        public MainContext()
        {
            // inject
            PixelModel<MainContext>.Inject(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cached reference
        /// </summary>
        public ModelsContainer ModelsContainer { get; private set; }
        public GameSettings.GameSettings GameSettings { get; private set; }
        public ILocalStore LocalStore { get; private set; }
        public InitialDataParser InitialDataParser { get; private set; }
        public GoogleTokenStorage GoogleTokenStorage { get; private set; }
        public IGooglePlayGamesModel GooglePlayGamesModel { get; private set; }
        public DefinitionStorage DefinitionStorage { get; private set; }
        public DefinitionStorage TablesStorage { get; private set; }
        public ICoroutineStarter CoroutineStarter { get; private set; }
        public ISession Session { get; private set; }
        public IBackendFacade Backend { get; private set; }
        public IModelsDeviceStore AppModelsDeviceStore { get; private set; }
        public PaymentsModel PaymentsModel { get; private set; }
        public IAppsFlyerModel AppsFlyerModel { get; private set; }
        public IFacebookModel FacebookModel { get; private set; }
        public ILoginTokenStorage LoginTokenStorage { get; private set; }
        public TrackingModel TrackingModel { get; private set; }
        public AppLogsModel AppLogsModel { get; private set; }

        #endregion

        #region Main methods

        protected override void Init()
        {
            GameSettings = GameSettingsLoader.Load(DalleMex.GameSettings.Preset.None);
            if (!GameSettings.EnabledUnityLogger)
            {
                Log.Logger.RemoveWriter<UnityWriter>(Log.Logger.DefaultUnityWriter);
            }
            ModelsContainer = new ModelsContainer();
            IJsonParser jsonParser = new JsonParser();
            IJsonParser polymorphJsonParser = new JsonParserPolymorph();
            if (GameSettings.Game)
            {
                LocalStore = new LocalStore(jsonParser, polymorphJsonParser);
                Session = new Session(LocalStore);
            }
            else
            {
                LocalStore = new DummyLocalStore();
                Session = new DummySession();
            }
            Session.Init();

            GoogleTokenStorage = new GoogleTokenStorage(Session);

            var commandTypesMap = new Dictionary<object, System.Type>();
            commandTypesMap.Add(PlayerProfileEnvelope.Name, typeof(PlayerProfileEnvelope));

            InitialDataParser = new InitialDataParser(polymorphJsonParser);
            InitialDataParser.AddMap(commandTypesMap);
            _appModelsStore = new ModelsStore();
            _appModelsParser = new AppModelsParser(EventAggregator, _appModelsStore, InitialDataParser, jsonParser);

            if ((GameSettings.Game && GameSettings.OnlineGame) || GameSettings.Server || GameSettings.VisualServer || GameSettings.Bot || GameSettings.AnimationViewer)
            {
                AppModelsDeviceStore = new DummyDeviceStore();
            }
            else
            {
                AppModelsDeviceStore = new AppModelsDeviceStore(this.LocalStore, _appModelsParser);
                (AppModelsDeviceStore as AppModelsDeviceStore).RegisterAppModel(PlayerProfileEnvelope.Name);
            }

            DefinitionStorage = new DefinitionStorage();
            TablesStorage = new DefinitionStorage();

            var parent = ApplicationContextComponent.RootBehaviour.transform;

#if !PF_PROD
            if (GameSettings.Preset != Preset.Prod)
            {
                GameObject statsObject = Object.Instantiate(Resources.Load("Stats") as GameObject, parent);
                statsObject.name = "Stats";
                _stats = statsObject.GetComponent<Stats>();
                _stats.Init(EventAggregator, this);

                GameObject slowMonitorObject = new GameObject("GCMonitor");
                slowMonitorObject.transform.SetParent(parent);
                slowMonitorObject.AddComponent<GCMonitor>();
                GCMonitor monitor = slowMonitorObject.GetComponent<GCMonitor>();
                monitor.Init(EventAggregator);
            }
#endif
            CoroutineStarter = ApplicationContextComponent.RootBehaviour;

            LoginTokenStorage = new LoginTokenStorage(Session);
            LoginTokenStorage.Init();

            if (GameSettings.OnlineGame)
            {
                IDeviceIdStorage deviceIdStorage = new DeviceIdStorage(Session);
                deviceIdStorage.Init();

                IRequestFactory requestFactory = new RequestFactory(CoroutineStarter);

                Backend = new BackendFacade(
                    deviceIdStorage,
                    LoginTokenStorage,
                    requestFactory,
                    polymorphJsonParser,
                    polymorphJsonParser
                );
                (Backend as BackendFacade).COMMANDS_COLLECTION_SIZE = 50;
                (Backend as BackendFacade).COMMANDS_REFRESH_SECONDS = 10f;
                (Backend as BackendFacade).COMMANDS_NUMBER_OF_RETRY = 6;

            }
            else
            {
                Backend = new DummyBackend(Session);
            }
            _applicationPauseModel = new ApplicationPauseModel(EventAggregator);

            PlayerProfileModel = new PlayerProfileModel();
            PlayerProfileModel.Init(_appModelsStore, Session);

            PaymentsModel = new PaymentsModel();

            TrackingModel = new TrackingModel(Session, Backend, jsonParser);

            AppLogsModel = new AppLogsModel(Session, Backend, GameSettings);

            CapabilitiesModel = new CapabilitiesModel(TrackingModel);

            LoadTimeEventSender = new LoadTimeEventSender(CapabilitiesModel, TrackingModel, ModelsContainer);

            AdvertisingIdTracker = new AdvertisingIdTracker(TrackingModel);

            if (GameSettings.AppsFlyerEnabled)
            {
                AppsFlyerModel = new AppsFlyerModel(TrackingModel);
            }
            else
            {
                AppsFlyerModel = new AppsFlyerDummyModel();
            }

            if (GameSettings.FacebookSDKEnabled)
            {
                FacebookModel = new FacebookModel(_appModelsStore, AppModelsDeviceStore);
            } 
            else
            {
                FacebookModel = new FacebookDummyModel();
            }

            if (GameSettings.LoginType == DalleMex.GameSettings.LoginType.GPGS)
            {
                GooglePlayGamesModel = new GooglePlayGamesModel(EventAggregator, GoogleTokenStorage, LoginTokenStorage, CoroutineStarter);
            }
            else
            {
                GooglePlayGamesModel = new GooglePlayGamesDummyModel(EventAggregator, GoogleTokenStorage);
            }

            EventAggregator.RegisterOnce<ApplicationFlow.StartMainAndGameContextRequestedEvent>(OnCanStartMainAndGameContext);
            EventAggregator.RegisterOnce<ApplicationFlow.StartIdObtainedEvent>(OnStartIdObtained);
        }

        private void OnStartIdObtained(ApplicationFlow.StartIdObtainedEvent evt)
        {
            if (_stats == null)
            {
                return;
            }
            _stats.OnStartIdObtained(evt);
        }

        public void OnAllContextsAdded()
        {
            Log.Debug("Initializing MainContext: init models from local store");

            AppModelsDeviceStore.LoadFromLocalStore();

            Shared.Utils.IListExtensions.RandomGenerator = GameSettings.ForzeZeroSeed ? new MRandom {Seed = 0} : new MRandom {Seed = Random.Range(int.MinValue, int.MaxValue)};

            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
            Application.runInBackground = false;
            QualitySettings.vSyncCount = 1;
            QualitySettings.antiAliasing = 0;

            FacebookModel.InitSDK();
        }

        private void OnCanStartMainAndGameContext(ApplicationFlow.StartMainAndGameContextRequestedEvent evt)
        {
            StartModels();
        }

        private void StartModels()
        {
            PlayerProfileModel.Start();

            if (GameSettings.Game)
            {
                AppsFlyerModel.Start();
            }
            if (GameSettings.Game)
            {
                CapabilitiesModel.Start();
                AdvertisingIdTracker.Start();
            }

            ModelsContainer.Init();

        }

        public void TickUpdate()
        {
            Backend.Update(Time.deltaTime);
            ModelsContainer.Tick();
        }

        public override void Dispose()
        {
            _appModelsParser.Dispose();
            InitialDataParser.Dispose();
            ModelsContainer.Dispose();
            AppsFlyerModel.Dispose();
            GooglePlayGamesModel.Dispose();
            AppLogsModel.Dispose();
            EventAggregator.Unregister<ApplicationFlow.StartMainAndGameContextRequestedEvent>(OnCanStartMainAndGameContext);
            EventAggregator.Unregister<ApplicationFlow.StartIdObtainedEvent>(OnStartIdObtained);
        }


        public void OnApplicationPause(bool isPaused)
        {
            FacebookModel.OnApplicationPause(isPaused);
            if (isPaused)
            {
                _applicationPauseModel.OnApplicationPaused();
            }
            else
            {
                _applicationPauseModel.OnApplicationResumed();
            }
        }
        #endregion

        private Stats _stats;
        private AppModelsParser _appModelsParser;
        private ModelsStore _appModelsStore;
        private PlayerProfileModel PlayerProfileModel;
        private LoadTimeEventSender LoadTimeEventSender;
        private CapabilitiesModel CapabilitiesModel;
        private AdvertisingIdTracker AdvertisingIdTracker;
        private ApplicationPauseModel _applicationPauseModel;
    }
}
