/*
 * Drives the preloader's data load in two phases: LoginToBackend signs in, then
 * LoadProgressFromBackend fetches the player's progress. Load registers for the login outcome and
 * starts the login. On success the login handlers are dropped and the load handlers are attached.
 * Each loaded chunk is then handed to InitialDataParser. IsWorking reports true from Load until
 * OnAllLoaded runs. ProgressLoadedEvent is raised only if no parse failure came in meanwhile.
 */
namespace DalleMex.Preloader
{
    using System;
    using Common;
    using CatsApplication;
    using ApplicationFlow = DalleMex.CatsApplication.ApplicationFlow;
    using Libraries.Backend;

    public class ProgressLoader : ILoader, IDisposable, ITickable
    {
        private bool isWorking;
        private readonly LoginToBackend _loginToBackend;
        private readonly LoadProgressFromBackend _loadProgressFromBackend;
        private readonly InitialDataParser _initialDataParser;
        private readonly EventAggregator EventAggregator;

        /// <summary>
        /// Only ever set to true here, so a single failed parse holds back ProgressLoadedEvent for
        /// the rest of the load.
        /// </summary>
        public bool WasError;
        
        public ProgressLoader(EventAggregator eventAggregator, InitialDataParser initialDataParser, ISession session, IBackendFacade backend, GameSettings.GameSettings config,
            IGooglePlayGamesModel googlePlayGamesModel, GoogleTokenStorage googleTokenStorage, ILoginTokenStorage loginTokenStorage)
        {
            EventAggregator = eventAggregator;
            _initialDataParser = initialDataParser;

            _loginToBackend = new LoginToBackend();
            _loginToBackend.Init(eventAggregator, session, backend, config, googlePlayGamesModel, googleTokenStorage, loginTokenStorage);
            
            _loadProgressFromBackend = new LoadProgressFromBackend();
            _loadProgressFromBackend.Init(eventAggregator, backend);
        }

        /// <summary>
        /// Left empty; the failure UI is driven by PreloaderBehaviour, which registers its own
        /// handlers for this event.
        /// </summary>
        private void OnConnectingFailed(LoginToBackend.LoginFailedEvent evt)
        {
        }

        /// <summary>
        /// Login handlers are dropped first, so a later re-login cannot start a second load. The
        /// load handlers are attached before Process so that any event it raises finds them in
        /// place.
        /// </summary>
        private void OnConnectingSuccessful(LoginToBackend.LoginSuccessfulEvent evt)
        {
            EventAggregator.Unregister<LoginToBackend.LoginFailedEvent>(OnConnectingFailed);
            EventAggregator.Unregister<LoginToBackend.LoginSuccessfulEvent>(OnConnectingSuccessful);
            
            EventAggregator.RegisterOnce<LoadProgressFromBackend.OnAllLoadedEvent>(OnAllLoaded, HandlerPriority.Normal);
            EventAggregator.Register<LoadProgressFromBackend.OnLoadedEvent>(OnLoaded, HandlerPriority.Normal);
            EventAggregator.Register<LoadProgressFromBackend.OnLoadFailedEvent>(OnLoadFailed, HandlerPriority.Normal);

            _initialDataParser.InitialDataParseFailed += OnDataParseFailed;
            
            _loadProgressFromBackend.Process();
        }

        private void OnDataParseFailed(object sender, DataParseFailedEventArgs e)
        {
            WasError = true;
        }

        /// <summary>
        /// The whole load ends here, so isWorking goes false even when a parse failed. After a
        /// login failure it stays true, since only this handler clears it.
        /// </summary>
        private void OnAllLoaded(LoadProgressFromBackend.OnAllLoadedEvent evt)
        {
            isWorking = false;
            
            if (!WasError)
            {
                EventAggregator.Trigger(typeof(ApplicationFlow.ProgressLoadedEvent));
            }
        }

        /// <summary>
        /// Called once per OnLoadedEvent. A parse failure comes back through InitialDataParseFailed
        /// and sets WasError.
        /// </summary>
        private void OnLoaded(LoadProgressFromBackend.OnLoadedEvent evt)
        {
            _initialDataParser.ParseData(evt.Data);
        }

        private void OnLoadFailed(LoadProgressFromBackend.OnLoadFailedEvent evt)
        {
        }

        public bool IsWorking()
        {
            return isWorking;
        }

        /// <summary>
        /// The handlers must be in place before Process, which may answer at once.
        /// </summary>
        public void Load()
        {
            EventAggregator.Register<LoginToBackend.LoginSuccessfulEvent>(OnConnectingSuccessful, HandlerPriority.Normal);
            EventAggregator.Register<LoginToBackend.LoginFailedEvent>(OnConnectingFailed, HandlerPriority.Normal);
            
            isWorking = true;
            
            _loginToBackend.Process();
        }

        public void Tick()
        {
        }

        /// <summary>
        /// Disposes both stages and then drops every registration this class may hold;
        /// unregistering handlers that were never attached is harmless here.
        /// </summary>
        public void Dispose()
        {
            _loginToBackend.Dispose();
            _loadProgressFromBackend.Dispose();
            
            EventAggregator.Unregister<LoginToBackend.LoginSuccessfulEvent>(OnConnectingSuccessful);
            EventAggregator.Unregister<LoadProgressFromBackend.OnAllLoadedEvent>(OnAllLoaded);
            EventAggregator.Unregister<LoadProgressFromBackend.OnLoadedEvent>(OnLoaded);
            EventAggregator.Unregister<LoadProgressFromBackend.OnLoadFailedEvent>(OnLoadFailed);

            _initialDataParser.InitialDataParseFailed -= OnDataParseFailed;
        }
    }
}
