/*
 * Drives the visible preloader screen. It shows a fake progress bar that eases up toward 90% until
 * ApplicationStart reports loading finished. Then it jumps to 100%, fades through black and
 * unloads its own scene. It also listens to the login and load events on the main context's
 * aggregator. Each one opens the matching panel: the error panel, the Google login panel or the
 * new-version panel. The login panel's button restarts the Google step.
 */
namespace DalleMex.Presentation
{
    using CatsApplication;
    using ApplicationFlow = CatsApplication.ApplicationFlow;
    using Common;
    using DG.Tweening;
    using Libraries.Backend;
    using Preloader;
    using Shared.Utils;
    using TMPro;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UI = UnityEngine.UI;

    public class PreloaderBehaviour : PixelUnityBehavior<PreloaderContext>
    {
        private const float FAKE_DURATION = 7f;

        public TextMeshProUGUI VersionText;
        public TextMeshProUGUI PlayerIdText;
        public TextMeshProUGUI ProgressText;

        public UI.Image ProgressImage;
        public UI.Image BackgroundImage;

        public GameObject PreloaderPanel;
        public GameObject ProgressPanel;
        public UI.Image FadeBlackImage;

        public LoginErrorBehaviour ConnectingErrorPanel;

        public GameObject LoginPanel;
        public GameObject NewVersionPanel;

        private int _progress;
        private bool _isLoadingFinished;
        private bool _isFinishing;
        private float _currentTime;
        private MainContext _mainContext;
        
        private void Start()
        {
            LoadTimeTracker.StopCounting(LoadStep.ShowPreloader);
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.PreloaderEnd);
            
            _mainContext = Context.CommonApplication.GetContext<MainContext>();

            if (!string.IsNullOrEmpty(_mainContext.GameSettings.ErrorLogUrl))
            {
            }

            var preloaderContext = Context.CommonApplication.GetContext<PreloaderContext>();
            // Loading may already have finished before this Start runs, so the current flag is
            // read here as well as listened for.
            _isLoadingFinished = preloaderContext.ApplicationStart.IsLoadingFinished;

            _mainContext.EventAggregator.RegisterOnce<ApplicationStart.StartLoadingFinishedEvent>(OnStartLoadingFinished, HandlerPriority.Normal);
            
            _mainContext.EventAggregator.Register<LoginToBackend.LoginSuccessfulEvent>(OnConnectingSuccessful, HandlerPriority.Normal);
            _mainContext.EventAggregator.Register<LoginToBackend.LoginFailedEvent>(OnConnectingFailed, HandlerPriority.Normal);
            _mainContext.EventAggregator.Register<LoginToBackend.GoogleLoginFailedEvent>(OnGoogleLoginFailedHandler, HandlerPriority.Normal);
            _mainContext.EventAggregator.RegisterOnce<LoginToBackend.ClientVersionOutdated>(OnClientVersionOutdatedHandler, HandlerPriority.Normal);
            _mainContext.EventAggregator.Register<LoadProgressFromBackend.OnLoadFailedEvent>(OnLoadFailed, HandlerPriority.Normal);

            // Raised only after this object's handlers are registered, so events that follow
            // cannot be missed.
            _mainContext.EventAggregator.Trigger(typeof(ApplicationFlow.PreloaderBehaviourStartedEvent));

            _mainContext.InitialDataParser.InitialDataParseFailed += OnDataParseFailed;
            
            ConnectingErrorPanel.gameObject.SetActive(false);
            LoginPanel.gameObject.SetActive(false);
            NewVersionPanel.gameObject.SetActive(false);
            PlayerIdText.text = "pid: " + _mainContext.Session.playerId.ToString();
            VersionText.text = "v. " + _mainContext.GameSettings.Version;
            
            // 10 is also the start value passed to the easing in Update, so the bar continues from
            // here without a jump.
            UpdateProgress(10);
        }
        
        private void OnGoogleLoginFailedHandler(LoginToBackend.GoogleLoginFailedEvent evt)
        {
            // The panel's button calls OnLoginClicked, which sends GoogleLoginRequestedEvent;
            // LoginToBackend then repeats only the Google and login steps, not the URL fetch.
            LoginPanel.gameObject.SetActive(true);
        }

        public void OnLoginClicked()
        {
            LoginPanel.gameObject.SetActive(false);
            _mainContext.EventAggregator.Trigger(typeof(LoginToBackend.GoogleLoginRequestedEvent));
        }

        public void OnGetNewVersionClicked()
        {
            Application.OpenURL(_mainContext.GameSettings.StoreUrl + _mainContext.GameSettings.ApplicationIdentifier);
        }

        /// <summary>
        /// Unregisters the login handlers, so a later failure of the progress load reaches the
        /// error panel only through OnLoadFailed or OnDataParseFailed.
        /// </summary>
        private void OnConnectingSuccessful(LoginToBackend.LoginSuccessfulEvent evt)
        {
            _mainContext.EventAggregator.Unregister<LoginToBackend.LoginSuccessfulEvent>(OnConnectingSuccessful);
            _mainContext.EventAggregator.Unregister<LoginToBackend.LoginFailedEvent>(OnConnectingFailed);

            // A stored id of 0 or less is treated as "no player yet", and the text is cleared.
            if (_mainContext.Session.playerId > 0)
            {
                PlayerIdText.text = "pid: " + _mainContext.Session.playerId.ToString();
            }
            else
            {
                PlayerIdText.text = string.Empty;
            }

            ConnectingErrorPanel.gameObject.SetActive(false);
        }

        private void OnConnectingFailed(LoginToBackend.LoginFailedEvent evt)
        {
            // For example, a URL fetch failing with code 0 and a null hash shows "No internet
            // connection" with a Retry that re-runs the login. A code of 500 or any hash shows the
            // server error with Restart.
            if (evt.ErrorCode == 0 && string.IsNullOrEmpty(evt.Hash))
            {
                ConnectingErrorPanel.ShowNoConnection(evt.Error);
            }
            else
            {
                ConnectingErrorPanel.ShowServerError(evt.Error, evt.Hash);
            }
        }

        private void OnLoadFailed(LoadProgressFromBackend.OnLoadFailedEvent evt)
        {
            var error = "Load progress from backend failed: " + evt.Error;
            Log.Warning(error);
            ConnectingErrorPanel.ShowServerError(error, evt.Hash);
        }
        
        private void OnDataParseFailed(object sender, DataParseFailedEventArgs e)
        {
            Log.Warning(e.Message);
            ConnectingErrorPanel.ShowServerError(e.Message, e.Hash);
        }

        private void OnDestroy()
        {
            // _mainContext is null only if Start never ran, in which case nothing was registered.
            if (_mainContext == null)
                return;

            _mainContext.EventAggregator.Unregister<ApplicationStart.StartLoadingFinishedEvent>(OnStartLoadingFinished);
            _mainContext.EventAggregator.Unregister<LoginToBackend.LoginSuccessfulEvent>(OnConnectingSuccessful);
            _mainContext.EventAggregator.Unregister<LoginToBackend.LoginFailedEvent>(OnConnectingFailed);
            _mainContext.EventAggregator.Unregister<LoginToBackend.GoogleLoginFailedEvent>(OnGoogleLoginFailedHandler);
            _mainContext.EventAggregator.Unregister<LoginToBackend.ClientVersionOutdated>(OnClientVersionOutdatedHandler);
            _mainContext.EventAggregator.Unregister<LoadProgressFromBackend.OnLoadFailedEvent>(OnLoadFailed);

            _mainContext.InitialDataParser.InitialDataParseFailed -= OnDataParseFailed;
        }

        private void OnClientVersionOutdatedHandler(LoginToBackend.ClientVersionOutdated evt)
        {
            ShowNewVersionPopup();
        }

        private void ShowNewVersionPopup()
        {
            NewVersionPanel.gameObject.SetActive(true);
        }

        private void OnStartLoadingFinished(ApplicationStart.StartLoadingFinishedEvent evt)
        {
            _isLoadingFinished = true;
        }

        private void Update()
        {
            if (_isLoadingFinished)
            {
                if (!_isFinishing)
                {
                    // Set before the call, so the finish sequence starts only once even though
                    // Update keeps running during the fades.
                    _isFinishing = true;
                    FinishFakeLoading();
                }
            }
            else
            {
                if (_progress < 90)
                {
                    _currentTime += Time.deltaTime;

                    // The easing gets the elapsed time, 10, 81 and FAKE_DURATION. Once the result
                    // reaches 90, time stops advancing, so the bar holds there until loading
                    // finishes.
                    _progress = (int)Equations.ExpoEaseOut(_currentTime, 10, 81, FAKE_DURATION);
                    UpdateProgress(_progress);
                }
            }
        }

        private void UpdateProgress(int value)
        {
            _progress = value;
            // fillAmount works in the 0 to 1 range, so 45 becomes 0.45.
            ProgressImage.fillAmount = value / 100f;
            ProgressText.text = value + "%";
        }

        private void FinishFakeLoading()
        {
            UpdateProgress(100);

            // Fades to black over 0.1 seconds. The panel is hidden under full black, then a second
            // fade clears the black after a further 0.1 second delay, and the scene is unloaded
            // 0.1 seconds after that.
            FadeBlackImage.DOFade(1f, 0.1f).OnComplete(DelayedShowMainScene);
        }

        private void DelayedShowMainScene()
        {
            PreloaderPanel.SetActive(false);

            FadeBlackImage.DOFade(0f, 0.1f).SetDelay(0.1f).OnComplete(OnFadeOutCompleted);
        }

        private void OnFadeOutCompleted()
        {
            DelayedCall.To(UnloadThisScene, 0.1f);
        }

        private void UnloadThisScene()
        {
            // The scene name is matched as written and must equal the scene this behaviour lives
            // in.
            SceneManager.UnloadSceneAsync("PreloaderScene");
        }
    }
}
