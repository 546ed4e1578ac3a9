/*
 * A stripped-down preloader with no progress bar, panels or login handling. It only announces that
 * it started and then waits for ApplicationStart to report loading finished. It then unloads its
 * own scene "PreloaderSceneFast" on the next frame. Like the full preloader, it reads
 * IsLoadingFinished in Start in case that finish event came first.
 */
namespace DalleMex.Presentation
{
    using CatsApplication;
    using ApplicationFlow = CatsApplication.ApplicationFlow;
    using Common;
    using Preloader;
    using UnityEngine.SceneManagement;

    public class PreloaderBehaviourFast : PixelUnityBehavior<PreloaderContext>
    {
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

            var preloaderContext = Context.CommonApplication.GetContext<PreloaderContext>();
            _isLoadingFinished = preloaderContext.ApplicationStart.IsLoadingFinished;

            _mainContext.EventAggregator.RegisterOnce<ApplicationStart.StartLoadingFinishedEvent>(OnStartLoadingFinished, HandlerPriority.Normal);

            // Triggered after the finish handler is registered, so a finish raised in response is
            // not missed.
            _mainContext.EventAggregator.Trigger(typeof(ApplicationFlow.PreloaderBehaviourStartedEvent));
        }

        private void OnDestroy()
        {
            if (_mainContext == null)
                return;
            
            _mainContext.EventAggregator.Unregister<ApplicationStart.StartLoadingFinishedEvent>(OnStartLoadingFinished);
        }
        
        private void OnStartLoadingFinished(ApplicationStart.StartLoadingFinishedEvent evt)
        {
            _isLoadingFinished = true;
        }

        private void Update()
        {
            // _isFinishing makes sure the unload is requested once, even though Update keeps
            // running until the scene is gone.
            if (_isLoadingFinished && !_isFinishing)
            {
                _isFinishing = true;
                UnloadThisScene();
            }
        }

        private void UnloadThisScene()
        {
            SceneManager.UnloadSceneAsync("PreloaderSceneFast");
        }
    }
}
