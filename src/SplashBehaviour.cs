/*
 * Shows the splash scene while the preloader scene loads in the background, then switches to the
 * preloader. Awake records load-time steps, loads game settings and initialises DOTween. If the
 * settings ask to skip the splash, Awake loads the fast preloader scene directly, and Start and
 * Update then do nothing. Otherwise Start begins loading the preloader additively with activation
 * held back, and fades in the canvas group after a short delay. Update waits until the fade has
 * finished and the load has reached 0.9, then allows activation. When loading completes, the
 * preloader becomes the active scene and the splash scene is unloaded.
 */
using System;
using DG.Tweening;
using DalleMex.CatsApplication;
using DalleMex.GameSettings;
using UnityEngine;
using UnityEngine.SceneManagement;
// ReSharper disable SuspiciousType
// ReSharper disable InconsistentNaming

// ReSharper disable once CheckNamespace
public class SplashBehaviour : MonoBehaviour
{
    private const String SPLASH_SCENE_NAME = "SplashScene";
    private const String PRELOADER_SCENE_NAME = "PreloaderScene";
    private const String PRELOADER_SCENE_FAST_NAME = "PreloaderSceneFast";
    
    private const float LOGO_STAY_TIME = 0.2f;
    private const float SPLASH_FADE_IN_TIME = 0.3f;

    /// <summary>
    /// The static initialiser captures the UTC time at which this class is first used.
    /// </summary>
    public static DateTime StartDateTime = DateTime.UtcNow;
    
    public CanvasGroup preloaderCanvasGroup;
        
    private AsyncOperation nextSceneLoading;
        
    private bool splashFinished;
    private bool loadingFinished;
        
    private bool unloadCalled;

    private bool _skipSplash;
    
    // Unity messages
        
    private void Awake()
    {
        LoadTimeTracker.StartCounting(LoadAction.Splash, LoadStep.ShowSplash);
        LoadTimeTracker.StopCounting(LoadStep.ShowSplash);

        // The settings are loaded before DOTween is initialised because its safe mode comes from
        // them.
        GameSettings gameSettings = GameSettingsLoader.Load(Preset.None);
        
        LoadTimeTracker.StartCounting(LoadAction.Splash, LoadStep.ShowPreloader);
        
        DOTween.Init(null, gameSettings.SafeDoTween, LogBehaviour.ErrorsOnly);

        if (gameSettings.SkipSplash)
        {
            _skipSplash = true;
            // LoadScene uses single mode by default, which replaces the splash scene, so this path
            // needs no unload.
            SceneManager.LoadScene(PRELOADER_SCENE_FAST_NAME);
        }
    }
    
    private void Start()
    {
        if (_skipSplash)
        {
            return;
        }
        
        // fixing canvas group
        preloaderCanvasGroup.alpha = 0;
            
        // start preloading
        nextSceneLoading = SceneManager.LoadSceneAsync(PRELOADER_SCENE_NAME, LoadSceneMode.Additive);
        // With activation held back, progress stops at 0.9. That is why Update tests for 0.9
        // instead of 1.
        nextSceneLoading.allowSceneActivation = false;
            
        // animate splash logo
        preloaderCanvasGroup.DOFade(1f, SPLASH_FADE_IN_TIME).SetDelay(LOGO_STAY_TIME).SetEase(Ease.OutExpo).OnComplete(() => splashFinished = true);
    }

    private void Update()
    {
        if (_skipSplash)
        {
            return;
        }
        
        // if loading isn't finished yet, check whether it's finished
        if (nextSceneLoading.progress >= 0.9f)
        {
            // Once set, this flag is never cleared.
            loadingFinished = true;
        }

        // if the loading finished and splash animation finished, activate the next scene & unload the splash scene
        if (loadingFinished && splashFinished && !unloadCalled)
        {
            // ready to switch to next scene
            nextSceneLoading.allowSceneActivation = true;
            // completed fires once the preloader has finished activating.
            nextSceneLoading.completed += UnloadSplashScene;
            
            // Ensures that activation and the handler are set up only once instead of on every
            // later frame.
            unloadCalled = true;
        }
    }

    private void UnloadSplashScene(AsyncOperation asyncOperation)
    {
        // Unsubscribing keeps this handler to a single run.
        nextSceneLoading.completed -= UnloadSplashScene;
        
        Scene nextScene = SceneManager.GetSceneByName(PRELOADER_SCENE_NAME);
        if (nextScene.IsValid() && nextScene.isLoaded)
        {
            // The preloader becomes the active scene so that new objects are created in it rather
            // than in the splash scene that is being removed.
            SceneManager.SetActiveScene(nextScene);
        }

        SceneManager.UnloadSceneAsync(SPLASH_SCENE_NAME);
    }
}
