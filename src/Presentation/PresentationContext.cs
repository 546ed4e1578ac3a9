/*
 * Builds and owns the presentation layer's models, loaders and providers, and wires them to the
 * game, multiplayer and main contexts that Init fetches from CommonApplication. Scene behaviours
 * register through AddBehaviour and AddTickableBehaviour. When the main event aggregator raises
 * StartPresentationContextRequestedEvent, Start marks the game context ready, runs each registered
 * behaviour's two ready callbacks and may create the tutorial manager. TickUpdate ticks the models
 * on every call but ticks scene tickables only after that point. Backend command results, purchase
 * failures, video ads and tutorial actions become popups or tracking events, and Dispose removes
 * each subscription Init made.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using UnityEngine;
using StartPresentationContextRequestedEvent = DalleMex.CatsApplication.ApplicationFlow.StartPresentationContextRequestedEvent;

namespace DalleMex.Presentation
{
    public class PresentationContext : ModuleContext<CatsApplication.CatsApplication>, IUnityUpdateContext
    {
        /// <summary>
        /// Stores the debug trace behind LogMethod and GetMethodLog. It is created with the object,
        /// so logging works even before Init.
        /// </summary>
        private readonly MethodLog _methodsLog = new MethodLog();
        
        public IAssetModel AssetModel { get; private set; }
        public ScenesLoader ScenesLoader { get; private set; }
        public PopupModel PopupModel { get; private set; }
        public PanelModel PanelModel { get; private set; }
        public CoreLoopModel CoreLoopModel { get; private set; }
        public LockModel LockModel { get; private set; }
        public VisibilityModel VisibilityModel { get; private set; }
        public CameraPanStatus CameraPanStatus { get; private set; }
        public Tooltips Tooltips { get; private set; }
        public ErrorPopupModel ErrorPopupModel { get; private set; }
        
        public GachaDisabler GachaDisabler { get; private set; }
        public GachaOverrider GachaOverrider { get; private set; }
        public FlyingUITexts FlyingUITexts { get; private set; }
        public LevelUpModel LevelUpModel { get; private set; }
        public RewardIconModel RewardIconModel { get; private set; }
        public TutorialManager TutorialManager { get; private set; }
        public IAnalyticsProvider AnalyticsProvider { get; private set; }
        
        private AssetsLoader _assetsLoader;
        private DebugPanelBehaviour DebugPanel;
        
        public PoolsBehaviour Pools { get; private set; }
        
        /// <summary>
        /// Null until OnAllContextsAdded runs, because it is built there from the game context.
        /// </summary>
        public FightUtils FightUtils;

        private Currencies Currencies;
        
        public HeroDetailRenderBehaviour HeroDetailRenderBehaviour { get; private set; }
        public HeroDetailRenderBehaviour HeroDetailRenderBehaviour2 { get; private set; }
           
        public ModelsContainer ModelsContainer { get; private set; }
        public MainContext MainContext { get; private set; }
        public IGameContext GameContext { get; private set; }
        public MultiplayerContext MultiplayerContext { get; private set; }
        public IAdsProvider AdsProvider;
        
        /// <summary>
        /// Set by Start. TickUpdate reads it to hold back behaviour ticking until then.
        /// </summary>
        public bool IsGameContextReady { get; private set; }

        public BackendTime BackendTime { get; private set; }

        private CatsApplication.CatsApplication _catsApplication;
        /// <summary>
        /// A second ModelsContainer used only for scene behaviours' tickables. It is kept apart
        /// from ModelsContainer so that its Tick can be withheld until IsGameContextReady is true.
        /// </summary>
        private ModelsContainer _behavioursContainer;

        /// <summary>
        /// These behaviours get the ready callbacks from Start. Only those added before Start runs
        /// are called.
        /// </summary>
        private List<Behaviour> _behaviours;

        private PresentationLoader _presentationLoader;
        private StartSelectorLoader _startSelectorLoader;
        

        /// <summary>
        /// Both generic Inject calls receive this context when the object is constructed.
        /// </summary>
        public PresentationContext()
        {
            PixelUnityBehavior<PresentationContext>.Inject(this);
            PixelModel<PresentationContext>.Inject(this);    
        }

        /// <summary>
        /// Fetches the other contexts first because later steps read them. RewardIconModel takes
        /// the game context, BackendTime and AssetsLoader read MainContext, and the debug panel
        /// needs both.
        /// </summary>
        protected override void Init()
        {
            GameContext = CommonApplication.GetContext<GameContext>();
            MultiplayerContext = CommonApplication.GetContext<MultiplayerContext>();
            MainContext = CommonApplication.GetContext<CatsApplication.MainContext>();

            ModelsContainer = new ModelsContainer();
            _behavioursContainer = new ModelsContainer();
            _behaviours = new List<Behaviour>();
            
            ScenesLoader = new ScenesLoader();
            AssetModel = new SimpleAssetModel();
            PopupModel = new PopupModel();
            PanelModel = new PanelModel();
            LockModel = new LockModel();
            VisibilityModel = new VisibilityModel();
            
            CoreLoopModel = new CoreLoopModel(EventAggregator);
            
            AnalyticsProvider = new UnityAnalyticsProvider();
            
            _presentationLoader = new PresentationLoader();
            _startSelectorLoader = new StartSelectorLoader();

            // The 'as' cast passes null to RewardIconModel if GameContext is any IGameContext
            // implementation other than GameContext.
            RewardIconModel = new RewardIconModel(GameContext as GameContext);
            
            GachaDisabler = new GachaDisabler();
            GachaOverrider = new GachaOverrider();
            LevelUpModel = new LevelUpModel();

            Currencies = new Currencies();
            FlyingUITexts = new FlyingUITexts();
            CameraPanStatus = new CameraPanStatus();
            
            ErrorPopupModel = new ErrorPopupModel();
            
            BackendTime = MainContext.Backend.BackendTime;
            // AssetsLoader receives three aggregators: the main context's, the game context's and
            // this context's own.
            _assetsLoader = new AssetsLoader(MainContext.EventAggregator, GameContext.EventAggregator, EventAggregator, AssetModel, MainContext.GameSettings);
            
            AdsProvider = new UnityAdsProvider(MainContext.GameSettings);
            AdsProvider.VideoAdEvent += OnVideoAdHandler;
            
            var root = ApplicationContextComponent.RootBehaviour.transform;
            
            // The Tooltips component goes on a new GameObject parented under the application root,
            // and the property reads the component back from that object.
            var tooltipsGo = new GameObject("Tooltips");
            tooltipsGo.transform.SetParent(root);
            tooltipsGo.AddComponent<Tooltips>();
            Tooltips = tooltipsGo.GetComponent<Tooltips>();

            // Pools and the debug panel are looked up among the root's existing children rather
            // than created here.
            Pools = root.GetComponentInChildren<PoolsBehaviour>();

            DebugPanel = root.GetComponentInChildren<DebugPanelBehaviour>();
            // The debug panel is optional. In the Prod preset its GameObject is destroyed; in any
            // other preset it is initialised with the device store, the backend and the main
            // aggregator.
            if (DebugPanel != null)
            {
                if (MainContext.GameSettings.Preset == GameSettings.Preset.Prod)
                {
                    GameObject.Destroy(DebugPanel.gameObject);
                }
                else
                {
                    DebugPanel.Init(GameContext.ModelsDeviceStore, MainContext.Backend, MainContext.EventAggregator);
                }
            }
            
            // Init does not call Start. Start runs when the main aggregator raises
            // StartPresentationContextRequestedEvent.
            MainContext.EventAggregator.RegisterOnce<StartPresentationContextRequestedEvent>(OnCanStartPresentation);

            // Backend request outcomes drive the NoInternet and error popups through the three
            // handlers below.
            MainContext.Backend.CommandsReceiveFailed += OnCommandsReceiveFailedHandler;
            MainContext.Backend.CommandsReceived += OnCommandsReceivedHandler;
            MainContext.Backend.CommandsRequestRetry += OnCommandsRequestRetryHandler;
            
            MainContext.EventAggregator.Register<PurchaseFailedEvent>(OnPurchaseFailedHandler);
            EventAggregator.Register<TutorialAction.TutorialActionTriggeredEvent>(OnTutorialActionTriggeredHandler);
            
            // Models are initialised last, after every model above has been constructed.
            ModelsContainer.Init();
        }

        private void OnClientVersionOutdatedHandler(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// FightUtils is built here rather than in Init, once all contexts have been added.
        /// </summary>
        public void OnAllContextsAdded()
        {
            FightUtils = new FightUtils(GameContext);
        }

        

        private void OnCanStartPresentation(StartPresentationContextRequestedEvent evt)
        {
            Start();
        }

        /// <summary>
        /// Any successful command batch closes the NoInternet popup, whether it was opened as a
        /// warning or as an error.
        /// </summary>
        private void OnCommandsReceivedHandler(object sender, CommandsReceivedEventArgs e)
        {
            PopupModel.ClosePopup(Popup.NoInternet);
        }

        private void OnCommandsRequestRetryHandler(object sender, RequestRetryEventArgs e)
        {
            // The warning opens only on exactly the third retry. Attempts 1, 2 and 4 onward leave
            // the popup as it is.
            if (e.Attempt == 3)
            {
                PopupModel.OpenPopup<NoInternetBehaviour.OpenProperties>(Popup.NoInternet,
                    new NoInternetBehaviour.OpenProperties() {OpenState = NoInternetBehaviour.OpenState.Warning});
            }
        }

        private void OnCommandsReceiveFailedHandler(object sender, CommandsReceiveFailedEventArgs e)
        {
            // A zero code opens NoInternet in its Error state. Any other code, for example 500,
            // goes to ErrorPopupModel together with its message and hash.
            if (e.Code == 0L)
            {
                PopupModel.OpenPopup<NoInternetBehaviour.OpenProperties>(Popup.NoInternet,
                    new NoInternetBehaviour.OpenProperties() {OpenState = NoInternetBehaviour.OpenState.Error});
            }
            else
            {
                ErrorPopupModel.ShowServerError(e.Code, e.Message, e.Hash);
            }
        }
        
        /// <summary>
        /// Every purchase failure shows the same info popup, and its message is a single space
        /// rather than empty.
        /// </summary>
        private void OnPurchaseFailedHandler(PurchaseFailedEvent evt)
        {
            PopupModel.OpenPopup<InfoPopupBehaviour.OpenProperties>(Popup.InfoPopup, new InfoPopupBehaviour.OpenProperties()
            {
                Title = "Payment cancelled",
                Message = " "
            });
        }

        public void AddBehaviour(Behaviour behaviour)
        {
            _behaviours.Add(behaviour);
        }
        
        //For Behaviours (Scene) needing onTick
        public void AddTickableBehaviour(ITickable behaviour)
        {
            _behavioursContainer.AddTickable(behaviour);
        }
        
        public void RemoveTickableBehaviour(ITickable behaviour)
        {
            _behavioursContainer.RemoveTickable(behaviour);
        }

        /// <summary>
        /// Returns "MainScene" first, then each auto-load core loop, then each auto-load panel, all
        /// as ToString() names. For example, one core loop and two panels give four names.
        /// </summary>
        public List<string> GetCoreSceneNames()
        {
            var names = new List<String>();

            names.Add("MainScene");
            
            foreach(var coreLoop in CoreLoopModel.AutoLoadCoreLoop)
            {
                names.Add(coreLoop.ToString());
            }
            
            foreach (var panel in PanelModel.AutoLoadPanels)
            {
                names.Add(panel.ToString());
            }

            return names;
        }

        /// <summary>
        /// Auto-load popups are listed apart from the core scene names.
        /// </summary>
        public List<string> GetOtherSceneNames()
        {
            var names = new List<String>();

            foreach (var popup in PopupModel.AutoLoadPopups)
            {
                names.Add(popup.ToString());
            }

            return names;
        }

        /// <summary>
        /// Runs every registered behaviour's OnGameContextReady before any AfterGameContextReady,
        /// so the second pass can rely on all first passes having finished.
        /// </summary>
        public void Start()
        {
            // Load timing brackets the whole start sequence under the Preloader action.
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.StartPresentationContext);

            // Set before the callbacks, so a behaviour reading IsGameContextReady during them sees
            // true, and the next TickUpdate also ticks behaviours.
            IsGameContextReady = true;

            foreach (var behaviour in _behaviours)
            {
                behaviour.OnGameContextReady();
            }
            
            foreach (var behaviour in _behaviours)
            {
                behaviour.AfterGameContextReady();
            }
            
            // The tutorial manager is created only when the game context's settings enable Game;
            // otherwise TutorialManager stays null.
            if (GameContext.GameSettings.Game)
            {
                TutorialManager = new TutorialManager(GameContext, this, _eventAggregator);
            }
            
            LoadTimeTracker.StopCounting(LoadStep.StartPresentationContext);
        }

        /// <summary>
        /// Models tick on every call. Scene tickables wait until Start has set IsGameContextReady.
        /// </summary>
        public void TickUpdate()
        {
            ModelsContainer.Tick();

            if (!IsGameContextReady)
            {
                return;
            }

            _behavioursContainer.Tick();
        }

        /// <summary>
        /// Clears the behaviours and disposes both containers, the pools and the assets loader. It
        /// then detaches each handler Init attached.
        /// </summary>
        public override void Dispose()
        {
            AdsProvider.VideoAdEvent -= OnVideoAdHandler;
            
            _behaviours.Clear();
            ModelsContainer.Dispose();
            _behavioursContainer.Dispose();

            Pools.Dispose();
            _assetsLoader.Dispose();
            
            MainContext.EventAggregator.Unregister<StartPresentationContextRequestedEvent>(OnCanStartPresentation);
            MainContext.EventAggregator.Unregister<PurchaseFailedEvent>(OnPurchaseFailedHandler);
            
            MainContext.Backend.CommandsReceiveFailed -= OnCommandsReceiveFailedHandler;
            MainContext.Backend.CommandsReceived -= OnCommandsReceivedHandler;
            MainContext.Backend.CommandsRequestRetry -= OnCommandsRequestRetryHandler;
            
            EventAggregator.Unregister<TutorialAction.TutorialActionTriggeredEvent>(OnTutorialActionTriggeredHandler);
        }

        #region Debug
        /// <summary>
        /// Appends to the trace that GetMethodLog returns.
        /// </summary>
        public void LogMethod(String log)
        {
            _methodsLog.LogMethod(log);
        }

        public string GetMethodLog()
        {
            return _methodsLog.GetMethodLog();
        }
        #endregion

        /// <summary>
        /// Every ad status is tracked as "video_ad" with its status name and placement. Only
        /// Started also raises NoResetartRequestedEvent on the main aggregator.
        /// </summary>
        private void OnVideoAdHandler(object sender, VideoAdEventArgs e)
        {
            var data = new VideoAdTrackData();
            data.Action = e.Status.ToString();
            data.Placement = e.Placement;
            MainContext.TrackingModel.TrackEvent("video_ad", data);
            
            if (e.Status == VideoAdStatus.Started)
            {
                MainContext.EventAggregator.Trigger(new ApplicationPauseModel.NoResetartRequestedEvent());
            }
        }
        
        /// <summary>
        /// Each tutorial action becomes a "tutorial_step" tracking event. The version is fixed at
        /// 1, and the event carries the action's id, trigger type and step group.
        /// </summary>
        private void OnTutorialActionTriggeredHandler(TutorialAction.TutorialActionTriggeredEvent evt)
        {
            var data = new TutorialStepTrackData();
            data.TutorialVersion = 1;
            data.StepId = evt.ActionId;
            data.StepTriggerType = evt.TriggerType;
            data.StepGroup = evt.StepGroup;
            MainContext.TrackingModel.TrackEvent("tutorial_step", data);
        }
    }
}
