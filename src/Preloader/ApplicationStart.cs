/*
 * Drives the preloader from data loading to handing control over to the main, game and
 * presentation contexts. Start loads definitions through the PreloaderModel, using the list from
 * DefinitionsToLoadEvent. OnDataLoaded then starts core scene loading, which finishes on
 * CoreScenesLoadedEvent, or at once for a server build. Tick polls the completion flags each frame
 * and, once data, core scenes and preloader visibility are all in place, plus progress or bot
 * mode, runs OnCoreCompleted a single time. From there, a game start with no start id takes the
 * new-player path, and every other start finishes after a short delay; both paths fire the context
 * start events and dispose the preloader context.
 */
using System;
using DG.Tweening;
using DalleMex.CatsApplication;
using DalleMex.CatsApplication.ApplicationFlow;
using DalleMex.Common;
using DalleMex.GameSettings;

namespace DalleMex.Preloader
{
    public partial class ApplicationStart : PixelModel<PreloaderContext>, ITickable
    {
        /// <summary>
        /// Set by ProgressLoadedEvent; Tick waits on it unless the bot setting is on.
        /// </summary>
        public bool IsProgressLoaded => _progresLoaded;
        public bool IsLoadingFinished => _isLoadingFinished;
        
        private CatsApplication.CatsApplication _catsApplication;
        private bool _isSceneLoadingStarted;
        private bool _isSceneLoadingCompleted;
        private bool _isDataLoadingCompleted;
        private bool _isPreloaderVisible;
        private bool _isCoreSceneLoadingCompleted;
        private bool _progresLoaded;
        /// <summary>
        /// Starts empty so that Process still receives a valid array if DefinitionsToLoadEvent has
        /// not arrived before Start.
        /// </summary>
        private string[] _definitionsToDownload = Array.Empty<string>();

        private readonly GameSettings.GameSettings _gameSettings;
        private EventAggregator _eventAggregator;
        private bool _isLoadingFinished;
        private PreloaderModel _preloaderModel;
        private MainContext _mainContext;
        /// <summary>
        /// Stays 0 until StartIdObtainedEvent arrives; when the Game setting is on, 0 sends
        /// OnCoreCompleted down the new-player path.
        /// </summary>
        private int _startId;

        public ApplicationStart()
        {
            _catsApplication = Context.CommonApplication;
            _mainContext = _catsApplication.GetContext<MainContext>();
            _gameSettings = _mainContext.GameSettings;
            _eventAggregator = _mainContext.EventAggregator;
            _preloaderModel = Context.PreloaderModel;
            // All handlers are RegisterOnce on the main context's aggregator, so each reacts to
            // its event only the first time.
            _eventAggregator.RegisterOnce<PreloaderBehaviourStartedEvent>(OnPreloaderStarted);
            _eventAggregator.RegisterOnce<ProgressLoadedEvent>(OnProgressLoaded);
            _eventAggregator.RegisterOnce<CoreScenesLoadedEvent>(OnCoreScenesLoaded);
            _eventAggregator.RegisterOnce<DefinitionsToLoadEvent>(OnDefinitionsToLoad);
            _eventAggregator.RegisterOnce<StartIdObtainedEvent>(OnStartIdObtained);
            // Registering as tickable is what makes Tick poll the flags; registering as disposable
            // lets the container call Dispose.
            Context.ModelsContainer.AddTickable(this);
            Context.ModelsContainer.AddDisposable(this);
        }

        private void OnStartIdObtained(StartIdObtainedEvent evt) {
            _startId = evt.StartId;
        }

        private void OnPreloaderStarted(PreloaderBehaviourStartedEvent evt)
        {          
            SetPreloaderVisible();
        }

        private void OnProgressLoaded(ProgressLoadedEvent evt)
        {
            _progresLoaded = true;
        }

        public void Start()
        {
            StartDataLoading();
        }

        public void SetPreloaderVisible()
        {
            _isPreloaderVisible = true;

            if (_gameSettings.EnabledLogging) {
                Log.Debug("ApplicationStart PreloaderVisible");
            }
        }

        private void OnDefinitionsToLoad(DefinitionsToLoadEvent evt)
        {
            _definitionsToDownload = evt.DefinitionsToDownload;
        }

        #region Data Loading

        private void StartDataLoading()
        {
            if (_gameSettings.EnabledLogging) {
                Log.Debug("ApplicationStart StartDataLoading");
            }

            // Subscribing before Process means a completion raised during Process still reaches
            // OnDataLoaded.
            _preloaderModel.OnLoadedEvent += OnDataLoaded;
            _preloaderModel.Process(_definitionsToDownload);
        }

        private void OnDataLoaded()
        {
            _isDataLoadingCompleted = true;

            if (_gameSettings.EnabledLogging) {
                Log.Debug("ApplicationStart OnDataLoaded");
            }

            // Scene loading is chained after data loading, so _isDataLoadingCompleted is always
            // true before core scenes can start.
            StartSceneLoading();
        }
        
        /// <summary>
        /// With the Local preset, the start selector is shown, and the sequence is split across the
        /// two handlers registered here. Any other preset fires the whole sequence in one go: main
        /// and game contexts, loading finished, presentation, preloader removal, then other scenes.
        /// </summary>
        private void OnNewPlayerDetected() {
            if (_gameSettings.Preset == Preset.Local) {
                _eventAggregator.RegisterOnce<StartProfilSelectedEvent>(OnStartProfilSelected);
                _eventAggregator.RegisterOnce<StartSelectorLoadedEvent>(OnStartSelectorLoaded);
                _eventAggregator.Trigger(typeof(ShowStartSelectorEvent));
            } else {
                _eventAggregator.Trigger(typeof(StartMainAndGameContextRequestedEvent));
                _eventAggregator.Trigger(typeof(StartLoadingFinishedEvent));
                _eventAggregator.Trigger(typeof(StartPresentationContextRequestedEvent));
                RemovePreloader();
                _eventAggregator.Trigger(typeof(StartOtherScenesEvent));
            }
        }

        /// <summary>
        /// Only starts the main and game contexts; presentation and preloader removal wait until a
        /// profile is picked in OnStartProfilSelected.
        /// </summary>
        private void OnStartSelectorLoaded(StartSelectorLoadedEvent evt)
        {
            _isLoadingFinished = true;
            _eventAggregator.Trigger(typeof(StartMainAndGameContextRequestedEvent));
            _eventAggregator.Trigger(typeof(StartLoadingFinishedEvent));
        }

        private void OnStartProfilSelected(StartProfilSelectedEvent evt)
        {
            _eventAggregator.Trigger(typeof(StartPresentationContextRequestedEvent));
            RemovePreloader();
            _eventAggregator.Trigger(typeof(StartOtherScenesEvent));
        }

        #endregion

        public void Tick()
        {
            // All three flags must hold. The fourth condition is relaxed for bots: with Bot on, an
            // unset _progresLoaded still lets this pass.
            if (_isCoreSceneLoadingCompleted && _isDataLoadingCompleted && _isPreloaderVisible)
            {
                if (_progresLoaded || _mainContext.GameSettings.Bot)
                {
                    // Clearing this flag fails the outer check on every later Tick, so
                    // OnCoreCompleted runs only once.
                    _isPreloaderVisible = false;
                    OnCoreCompleted();
                }
            }
        }

        private void OnCoreCompleted()
        {
            // For example, with Game on and _startId still 0, the new-player path runs; with a
            // start id of 5, or with Game off, loading finishes normally.
            if (_mainContext.GameSettings.Game && _startId == 0) {
                OnNewPlayerDetected();
            } else {
                _isLoadingFinished = true;
                _eventAggregator.Trigger(typeof(StartLoadingFinishedEvent));
                // Finish runs after a 0.1 delay instead of in this frame, so
                // StartLoadingFinishedEvent goes out before the contexts are started.
                DelayedCall.To(Finish, 0.1f);
            }
        }

        private void Finish() {
            if (_gameSettings.EnabledLogging) {
                Log.Debug("ApplicationStart Init contexts");
            }
            // Main and game contexts start before presentation, and the preloader is removed after
            // both; other scenes start only for a Game build.
            _eventAggregator.Trigger(typeof(StartMainAndGameContextRequestedEvent));
            _eventAggregator.Trigger(typeof(StartPresentationContextRequestedEvent));
            RemovePreloader();

            if (_mainContext.GameSettings.Game) {
                _eventAggregator.Trigger(typeof(StartOtherScenesEvent));
            }
        }

        /// <summary>
        /// The aggregator belongs to MainContext, so events triggered after the PreloaderContext is
        /// disposed still go out, as in the new-player paths.
        /// </summary>
        private void RemovePreloader()
        {
            LoadTimeTracker.StopCounting(LoadStep.PreloaderEnd);
            _catsApplication.DisposeContext<PreloaderContext>();
        }

        #region Scenes Loading

        private void StartSceneLoading()
        {
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.LoadCoreScenes, true);
            // Load core scenes (scenes needed for preloader business logic)
            if (_gameSettings.EnabledLogging)
            {
                Log.Debug("ApplicationStart StartSceneLoading");
            }

            _eventAggregator.Trigger(typeof(StartSceneLoadingEvent));
            // A server build loads the Server scene synchronously and calls the completion handler
            // directly instead of waiting for CoreScenesLoadedEvent.
            if (_gameSettings.Server) {
                var loader = new SceneLoader();
                loader.LoadBlocking("Server");
                OnCoreScenesLoaded(new CoreScenesLoadedEvent());
            }
        }

        private void OnCoreScenesLoaded(CoreScenesLoadedEvent evt)
        {
            if (_gameSettings.EnabledLogging)
            {
                Log.Debug("ApplicationStart OnCoreScenesLoaded");
            }
            LoadTimeTracker.StopCounting(LoadStep.LoadCoreScenes);
            _isCoreSceneLoadingCompleted = true;
        }

        public override void Dispose()
        {
            // Without an aggregator there is nothing to unregister; otherwise, handlers whose
            // events never fired are removed here.
            if (_eventAggregator == null)
                return;
            
            _eventAggregator.Unregister<PreloaderBehaviourStartedEvent>(OnPreloaderStarted);
            _eventAggregator.Unregister<ProgressLoadedEvent>(OnProgressLoaded);
            _eventAggregator.Unregister<CoreScenesLoadedEvent>(OnCoreScenesLoaded);
            _eventAggregator.Unregister<StartSelectorLoadedEvent>(OnStartSelectorLoaded);
            _eventAggregator.Unregister<DefinitionsToLoadEvent>(OnDefinitionsToLoad);
            _eventAggregator.Unregister<StartIdObtainedEvent>(OnStartIdObtained);
        }
        
        #endregion
    }
}
