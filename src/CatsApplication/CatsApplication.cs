/*
 * Builds the application's contexts and forwards pause state to the main context. The constructor
 * adds the main, game and preloader contexts, plus multiplayer and presentation ones unless the
 * settings mark a server build, then calls OnAllContextsAdded on each context it created. Focus
 * and pause callbacks both feed one _isPaused flag, so MainContext only hears about real changes.
 */
namespace DalleMex.CatsApplication
{
    using System;
    using DalleMex.Common;
    using DalleMex.Game;
    using DalleMex.GameSettings;
    using DalleMex.Multiplayer;
    using DalleMex.Preloader;
    using DalleMex.Presentation;

    public class CatsApplication : CommonApplication, IDisposable
    {
        private bool _isPaused = false;

        public CatsApplication()
        {
            // Times context creation; stopped at the end of the constructor.
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.CreateContexts);

            MainContext mainContext = AddContext<MainContext>();
            GameSettings gameSettings = mainContext.GameSettings;

            GameContext gameContext = AddContext<GameContext>();
            MultiplayerContext multiplayerContext = null;
            PresentationContext presentationContext = null;
            // NOTE: Server build purposely hasn't rendering context
            if (!gameSettings.Server)
            {
                multiplayerContext = AddContext<MultiplayerContext>();
                presentationContext = AddContext<PresentationContext>();
            }
            PreloaderContext preloaderContext = AddContext<PreloaderContext>();

            // Called only after every context has been added; the two ?. calls skip contexts a
            // server build never created.
            mainContext.OnAllContextsAdded();
            gameContext.OnAllContextsAdded();
            multiplayerContext?.OnAllContextsAdded();
            preloaderContext.OnAllContextsAdded();
            presentationContext?.OnAllContextsAdded();

            LoadTimeTracker.StopCounting(LoadStep.CreateContexts);
        }
        
        public void Dispose()
        {
            DisposeContext<MainContext>();
            DisposeContext<PreloaderContext>();
            DisposeContext<GameContext>();
            DisposeContext<MultiplayerContext>();
            DisposeContext<PresentationContext>();
        }
        
        public void OnApplicationFocus(bool hasFocus)
        {
            // Losing focus means paused. Example: OnApplicationPause(true) sets _isPaused to true,
            // so a following OnApplicationFocus(false) gives !hasFocus true, matches, and returns
            // without a second notification.
            if (_isPaused == !hasFocus)
            {
                return;
            }

            _isPaused = !hasFocus;

            MainContext mainContext = GetContext<MainContext>();

            if (mainContext == null)
            {
                return;
            }

            mainContext.OnApplicationPause(_isPaused);
        }
        
        public void OnApplicationPause(bool pauseStatus)
        {
            // Same rule as focus: a repeated status changes nothing and sends nothing to
            // MainContext.
            if (_isPaused == pauseStatus)
            {
                return;
            }

            _isPaused = pauseStatus;

            MainContext mainContext = GetContext<MainContext>();

            if (mainContext == null)
            {
                return;
            }

            mainContext.OnApplicationPause(_isPaused);
        }
    }
}
