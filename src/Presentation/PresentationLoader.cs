/*
 * Loads the application's scenes in two phases, each started by an event on the main event
 * aggregator. On StartSceneLoadingEvent it picks the core scene list from GameSettings and loads
 * each scene. As ScenesLoader reports each scene done, its name is removed from the list, and once
 * the list is empty CoreScenesLoadedEvent is raised. On StartOtherScenesEvent it waits a fixed
 * delay and then loads the remaining scenes staggered in time, tracking them the same way. Both
 * phases reuse _sceneNamesToLoad as their pending list.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.CatsApplication;
using DalleMex.Common;
using static DalleMex.Preloader.ApplicationStart;

namespace DalleMex.Presentation
{
	public class PresentationLoader : PixelModel<PresentationContext>
	{
		/// <summary>
		/// With these values, core scenes load blocking and the other scenes load asynchronously,
		/// staggered over time.
		/// </summary>
		private readonly bool UseCoreAsyncLoading = false;
		private readonly bool UseOtherAsyncLoading = true;
		private readonly bool UseOtherDelayedLoading = true;
		/// <summary>
		/// Seconds that LoadOtherScenes waits after StartOtherScenesEvent arrives.
		/// </summary>
		private readonly float _otherScenesLoadDelay = 2.1f;
		
		/// <summary>
		/// Names still waiting for OnSceneDoneEvent in the current phase; entries are removed as
		/// scenes finish, and an empty list ends the phase.
		/// </summary>
		private List<string> _sceneNamesToLoad = null;

//================================================================================
// Constructor & Initialize
//--------------------------------------------------------------------------------

		public PresentationLoader()
		{
			Context.ModelsContainer.AddInitializable(this);
			Context.ModelsContainer.AddDisposable(this);
		}
			
		public override void Init()
		{
			Context.MainContext.EventAggregator.Register<StartSceneLoadingEvent>(OnStartSceneLoading);
			Context.MainContext.EventAggregator.Register<StartOtherScenesEvent>(OnStartOtherScenes);
		}

		public override void Dispose()
		{
			Context.MainContext.EventAggregator.Unregister<StartSceneLoadingEvent>(OnStartSceneLoading);
			Context.MainContext.EventAggregator.Unregister<StartOtherScenesEvent>(OnStartOtherScenes);
		}

//================================================================================
// Core scenes loading logic.
//--------------------------------------------------------------------------------
		
		private void OnStartSceneLoading(StartSceneLoadingEvent evt)
		{
			Context.ScenesLoader.OnSceneDoneEvent += OnCoreSceneLoaded;

			// The first flag that is true picks the list: Game uses the context's core scene
			// names, and each other flag loads a single named scene.
			if (Context.MainContext.GameSettings.Game)
			{
				_sceneNamesToLoad = Context.GetCoreSceneNames();
			}
			else if (Context.MainContext.GameSettings.FightTest)
			{
				_sceneNamesToLoad = new List<string> { "FightTest" };
			}
            else if (Context.MainContext.GameSettings.Bot)
            {
                _sceneNamesToLoad = new List<string> { "Bot" };
            }
            else if (Context.MainContext.GameSettings.AnimationViewer)
            {
                _sceneNamesToLoad = new List<string> { "AnimationViewer" };
            }
            else if (Context.MainContext.GameSettings.VisualServer)
            {
                _sceneNamesToLoad = new List<string> { "VisualOfflineProgress" };
            }

			if (UseCoreAsyncLoading)
			{
				foreach (var sceneName in _sceneNamesToLoad)
				{
					Context.ScenesLoader.Load(sceneName, true);
				}
			}
			else
			{
				// The loop runs over a copy because a blocking load may report its scene done at
				// once, and OnCoreSceneLoaded then removes that name from _sceneNamesToLoad while
				// the loop is still running.
				var list = new List<string>(_sceneNamesToLoad);
				foreach (var sceneName in list)
				{
					Context.ScenesLoader.LoadBlocking(sceneName);
				}
			}
		}

		private void OnCoreSceneLoaded(string name)
		{
			// Remove ignores names that are not in the list. For example, with core scenes A and
			// B, finishing A leaves one name and returns, while finishing B empties the list,
			// detaches the handler and raises the event.
			_sceneNamesToLoad.Remove(name);
			if (_sceneNamesToLoad.Count != 0) return;
			
			Context.ScenesLoader.OnSceneDoneEvent -= OnCoreSceneLoaded;
			OnCoreScenesLoaded();
		}
		
		private void OnCoreScenesLoaded()
		{
			Context.MainContext.EventAggregator.Trigger(typeof(CoreScenesLoadedEvent));
		}
		
//================================================================================
// Other scenes loading logic.
//--------------------------------------------------------------------------------

		private void OnStartOtherScenes(StartOtherScenesEvent evt)
		{
			DelayedCall.To(LoadOtherScenes, _otherScenesLoadDelay);
		}

		private void LoadOtherScenes()
		{
			Context.ScenesLoader.OnSceneDoneEvent += OnOtherSceneLoaded;
			_sceneNamesToLoad = Context.GetOtherSceneNames();
			
			if (UseOtherAsyncLoading)
			{
				for (int i = 0; i < _sceneNamesToLoad.Count; i++)
				{
					string sceneName = _sceneNamesToLoad[i];
					if (UseOtherDelayedLoading)
					{
						// sceneName is declared inside the loop, so each lambda captures its own
						// name; scene i starts after i * 0.3 seconds, so the fourth scene starts
						// at 0.9 s.
						DelayedCall.To(() => LoadOtherSceneDelayed(sceneName), i * 0.3f);
					}
					else
					{
						Context.ScenesLoader.Load(sceneName, true);
					}
				}
			}
			else
			{
				var list = new List<string>(_sceneNamesToLoad);
				for (int i = 0; i < list.Count; i++)
				{
					string sceneName = list[i];
					if (UseOtherDelayedLoading)
					{
						DelayedCall.To(() => LoadOtherSceneDelayedBlocking(sceneName), i * 0.3f);
					}
					else
					{
						Context.ScenesLoader.LoadBlocking(sceneName);
					}
				}
			}
		}

		private void LoadOtherSceneDelayed(string sceneName)
		{
			Context.ScenesLoader.Load(sceneName, true);
		}
			
		private void LoadOtherSceneDelayedBlocking(string sceneName)
		{
			Context.ScenesLoader.LoadBlocking(sceneName);
		}
		
		private void OnOtherSceneLoaded(string name)
		{
			_sceneNamesToLoad.Remove(name);
			if (_sceneNamesToLoad.Count != 0) return;

			OnOtherScenesLoaded();
		}

		private void OnOtherScenesLoaded()
		{
			Context.ScenesLoader.OnSceneDoneEvent -= OnOtherSceneLoaded;
			if (Context.MainContext.GameSettings.EnabledLogging)
			{
				Log.Debug("ApplicationStart OnAllScenesLoaded");
			}
		}
	}
}
