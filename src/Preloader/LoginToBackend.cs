/*
 * Runs the preloader's sign-in sequence: fetch the backend URLs, run the Google Play Games step,
 * send the login request, then store the player id or report the failure. Init stores the
 * collaborators and must run before Process. Each stage subscribes to the backend's C# event, or
 * to an aggregator event, just before it starts the next call. Each handler detaches itself once
 * its response arrives. The outcome goes out on the shared EventAggregator as
 * LoginSuccessfulEvent, LoginFailedEvent, GoogleLoginFailedEvent or ClientVersionOutdated.
 * ReLoginRequestedEvent and GoogleLoginRequestedEvent let the UI restart the whole flow or only
 * the login step.
 */
namespace DalleMex.Preloader
{
    using System;
    using Common;
    using CatsApplication;
    using Libraries.Backend;
    using Shared.Utils;

    public partial class LoginToBackend : IDisposable
    {
        /// <summary>
        /// Raised when the Google step reports failure or when no Google token is stored for an
        /// online game; PreloaderBehaviour answers it by showing its login panel.
        /// </summary>
        public struct GoogleLoginFailedEvent : IEvent
        {
            public string Error;
        }
        
        /// <summary>
        /// Raised through LoginFailed for a failed URL fetch or a rejected login.
        /// PreloaderBehaviour reads ErrorCode 0 with an empty Hash as "no connection" and any other
        /// pair as a server error.
        /// </summary>
        public struct LoginFailedEvent : IEvent
        {
            public long ErrorCode;
            public string Error;
            public string Hash;
        }
        
        private GameSettings.GameSettings _gameSettings;
        private ISession _session;
        private IBackendFacade _backend;
        private EventAggregator _eventAggregator;
        private GoogleTokenStorage _googleTokenStorage;
        private IGooglePlayGamesModel _googlePlayGamesModel;
        private bool _loginFailed;
        private ILoginTokenStorage _loginTokenStorage;

        public LoginToBackend()
        {
        }

        /// <summary>
        /// Also registers the two request handlers, so the UI can restart the URL fetch or just the
        /// login step.
        /// </summary>
        public void Init(EventAggregator eventAggregator, ISession session, IBackendFacade backend, GameSettings.GameSettings config,
            IGooglePlayGamesModel googlePlayGamesModel, GoogleTokenStorage googleTokenStorage, ILoginTokenStorage loginTokenStorage)
        {
            _gameSettings = config;
            _eventAggregator = eventAggregator;
            _session = session;
            _backend = backend;
            _loginTokenStorage = loginTokenStorage;

            _googleTokenStorage = googleTokenStorage;
            _googlePlayGamesModel = googlePlayGamesModel;

            _eventAggregator.Register<GoogleLoginRequestedEvent>(OnGoogleLoginRequestedHandler, HandlerPriority.Normal);
            _eventAggregator.Register<ReLoginRequestedEvent>(OnReLoginRequestedHandler, HandlerPriority.Normal);
        }

        public void Process()
        {
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.GetUrls);
            Log.Debug("LoginToBackend: Get Urls");
            GetInitialUrls();
        }

        /// <summary>
        /// Also runs again on every re-login request. The handlers are attached before the request
        /// so that a response raised during the call is still caught.
        /// </summary>
        private void GetInitialUrls()
        {
            _backend.ClientVersionOutdated += OnClientVersionOutdatedHandler;
            _backend.UrlsObtained += OnUrlsHandler;
            _backend.GetInitialUrls(_gameSettings.ApiUrls, _gameSettings.Store.ToEnum<StoreType>(), _gameSettings.Version, "SteamCats");
        }

        private void OnReLoginRequestedHandler(ReLoginRequestedEvent evt)
        {
            GetInitialUrls();
        }

        /// <summary>
        /// Detaches itself first, so each GetInitialUrls call is answered once. Null Urls counts as
        /// a failure even when Success is true.
        /// </summary>
        private void OnUrlsHandler(object sender, UrlsObtainedEventArgs e)
        {
            LoadTimeTracker.StopCounting(LoadStep.GetUrls);
            
            _backend.UrlsObtained -= OnUrlsHandler;
            
            if (e.Urls == null || !e.Success)
            {
                Log.Warning("Get Urls failed: " + e.Error.Message);
                LoginFailed(e.Error.Code, "Get Urls failed!", e.Error.Hash);
            }
            else
            {
                LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.Login);
                Log.Debug("LoginToBackend: Login");
                TryLogin();
            }
        }

        private void OnGoogleLoginRequestedHandler(GoogleLoginRequestedEvent evt)
        {
            TryLogin();
        }

        /// <summary>
        /// RegisterOnce before Start, so each attempt gets exactly one GoogleLoginProcessedEvent,
        /// even if Start raises it at once. A retry from the login panel registers afresh.
        /// </summary>
        private void TryLogin()
        {
            _eventAggregator.RegisterOnce<GoogleLoginProcessedEvent>(GoogleLoginProcessedHandler, HandlerPriority.Normal);
            _googlePlayGamesModel.Start();
        }

        private void GoogleLoginProcessedHandler(GoogleLoginProcessedEvent evt)
        {
            if (evt.Success)
            {
                SendLoginRequest();
            }
            else
            {
                Log.Warning("Google login failed! " + evt.Error);
                _eventAggregator.Trigger(new GoogleLoginFailedEvent
                {
                    Error = evt.Error
                });
            }
        }

        /// <summary>
        /// PlayerLogged is attached before either branch; when the token is missing no request
        /// is sent, so the handler is detached and a Google login failure is raised.
        /// </summary>
        private void SendLoginRequest()
        {
            // Attached before any Login call so the response cannot arrive unheard. In the
            // missing-token branch it is detached again, because no request is sent.
            _backend.PlayerLogged += OnLoginResponse;
            
            var loginType = LoginType.New;
            string googleCode = null;

            // Username logins send no code; the Google branch passes the stored token as the code.
            if (_gameSettings.LoginType == GameSettings.LoginType.Username)
            {
                _backend.Login(LoginType.New, _gameSettings.Store.ToEnum<StoreType>(), _gameSettings.Version, null, _gameSettings.ProjectId, null, null);
            }
            else
            {
                var googleToken = _googleTokenStorage.GetGoogleToken();
                
                // An offline game takes the GoogleCode path even when the token is null or empty,
                // and passes that value on as the code.
                if (!string.IsNullOrEmpty(googleToken) ||
                    !_gameSettings.OnlineGame)
                {
                    googleCode = googleToken;
                    loginType = LoginType.GoogleCode;
                    
                    _backend.Login(loginType, _gameSettings.Store.ToEnum<StoreType>(), _gameSettings.Version, googleCode, _gameSettings.ProjectId, null, null);
                }
                else
                {
                    Log.Error("Google token missing!");
                    _backend.PlayerLogged -= OnLoginResponse;
                    _eventAggregator.Trigger(new GoogleLoginFailedEvent
                    {
                        Error = "Google token missing!"
                    });
                }
            }
        }

        private void OnClientVersionOutdatedHandler(object sender, EventArgs e)
        {
            _backend.ClientVersionOutdated -= OnClientVersionOutdatedHandler;
            
            _eventAggregator.Trigger(typeof(ClientVersionOutdated));
        }

        private void LoginFailed(long errorCode, string error, string hash)
        {
            _loginFailed = true;

            _eventAggregator.Trigger(new LoginFailedEvent
            {
                ErrorCode = errorCode,
                Error = error,
                Hash = hash
            });
        }

        /// <summary>
        /// Stops the Login timer started in OnUrlsHandler and detaches itself, so only the first
        /// PlayerLogged response is handled.
        /// </summary>
        private void OnLoginResponse(object sender, PlayerLoggedEventArgs e)
        {
            if (_gameSettings.EnabledLogging)
            {
                Log.Debug("LoginToBackend OnLoginResponse: " + e.WasError + " " + e.Message);
            }
            
            LoadTimeTracker.StopCounting(LoadStep.Login);
            
            _backend.PlayerLogged -= OnLoginResponse;

            if (e.WasError == false)
            {
                // SupportUrl is a static field, so the value is visible to every user of
                // GameSettings, not only this instance.
                GameSettings.GameSettings.SupportUrl = e.LoginResponseData.SupportUrl;
                
                // int.Parse throws a FormatException for a PlayerId that is not integer text. In
                // that case the session is not saved and no success event is raised.
                _session.playerId = int.Parse(e.LoginResponseData.PlayerId);
                _session.Save();
                
                _loginFailed = false;

                _eventAggregator.Trigger(typeof(LoginSuccessfulEvent));
            }
            else
            {
                Log.Warning(e.Message);
                LoginFailed(e.ErrorCode, e.Message, e.Hash);
            }
        }

        /// <summary>
        /// Detaches every handler this class may still hold, including the ones left attached by a
        /// response that never arrived.
        /// </summary>
        public void Dispose()
        {
            _backend.ClientVersionOutdated -= OnClientVersionOutdatedHandler;
            _backend.UrlsObtained -= OnUrlsHandler;
            _backend.PlayerLogged -= OnLoginResponse;
            _eventAggregator.Unregister<GoogleLoginRequestedEvent>(OnGoogleLoginRequestedHandler);
            _eventAggregator.Unregister<ReLoginRequestedEvent>(OnReLoginRequestedHandler);
        }
    }
}
