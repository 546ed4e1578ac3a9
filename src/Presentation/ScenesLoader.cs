/*
 * Keeps one SceneLoader per scene name, forwards Tick to all of them and relays their events. Load
 * and LoadBlocking skip names that already have a loader, and a loader's loaded and done reports
 * become OnSceneLoadedEvent and OnSceneDoneEvent. Unload drops both the loaded entry and the
 * loader, so the scene can be loaded again.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using UnityEngine.SceneManagement;
using Utils;

namespace DalleMex.Presentation
{
	public class ScenesLoader : PixelModel<PresentationContext>, ITickable
	{
		public delegate void OnSceneLoaded(string sceneName);

		public delegate void OnSceneDone(string sceneName);

		public event OnSceneLoaded OnSceneLoadedEvent;

		public event OnSceneDone OnSceneDoneEvent;

		private const int LOW_PRIORITY = 0;
		private const int HIGHT_PRIORITY = 1;

		private readonly List<SceneLoader> _sceneLoaders = new List<SceneLoader>();
		private readonly List<string> _loadedScenes = new List<string>();
		
		public ScenesLoader()
		{
			Context.ModelsContainer.AddTickable(this);
		}

		public void Load(string sceneName, bool allowSceneActivation)
		{
			if (GetLoader(sceneName, true) != null)
			{
				return;
			}

			SceneLoader sceneLoader = new SceneLoader();
			sceneLoader.Load(sceneName, allowSceneActivation);
			sceneLoader.LoadedEvent += OnSceneLoaderLoadedEvent;
			sceneLoader.DoneEvent += OnSceneLoaderDone;
			_sceneLoaders.Add(sceneLoader);
		}

		public void LoadBlocking(string sceneName)
		{
			if (GetLoader(sceneName, true) != null)
			{
				return;
			}

			// The loader is added and subscribed before the load starts, so events raised during
			// the LoadBlocking call itself still reach this class.
			SceneLoader sceneLoader = new SceneLoader();
			_sceneLoaders.Add(sceneLoader);
			sceneLoader.LoadedEvent += OnSceneLoaderLoadedEvent;
			sceneLoader.DoneEvent += OnSceneLoaderDone;
			sceneLoader.LoadBlocking(sceneName);
		}

		private void OnSceneLoaderDone(SceneLoader sceneLoader)
		{
			if (OnSceneDoneEvent != null)
			{
				OnSceneDoneEvent(sceneLoader.SceneName);
			}
		}

		public void SetHighPriority(string sceneName)
		{
			foreach (SceneLoader sceneLoader in _sceneLoaders)
			{
				if (sceneLoader.SceneName == sceneName)
				{
					sceneLoader.Priority = HIGHT_PRIORITY;
				}
				else
				{
					sceneLoader.Priority = LOW_PRIORITY;
				}
			}
		}

		public bool IsSceneLoaded(string sceneName)
		{
			return _loadedScenes.Contains(sceneName);
		}
		
		private void OnSceneLoaderLoadedEvent(SceneLoader sceneLoader)
		{
			// A scene stays listed as loaded from this point on, until Unload.
			_loadedScenes.Add(sceneLoader.SceneName);
			if (OnSceneLoadedEvent != null)
			{
				OnSceneLoadedEvent(sceneLoader.SceneName);
			}
		}

		/// <summary>
		/// Searches by name and returns the first match; when canBeNull is false, a miss also logs
		/// a warning, and null is returned in either case.
		/// </summary>
		public SceneLoader GetLoader(string sceneName, bool canBeNull = false)
		{
			foreach (SceneLoader sceneLoader in _sceneLoaders)
			{
				if (sceneLoader.SceneName == sceneName)
				{
					return sceneLoader;
				}
			}

			if (!canBeNull)
			{
				Log.Warning("No SceneLoader for scene " + sceneName + " returning null!");
			}

			return null;
		}

		public void Tick()
		{
			// Ticks a snapshot, so loader callbacks can add or remove loaders during the loop
			// without breaking the enumeration.
			foreach (SceneLoader sceneLoader in _sceneLoaders.ToArray())
			{
				sceneLoader.Tick();
			}
		}
		
		public void Unload(string sceneName)
		{
			// The async unload is only started here; _loadedScenes is updated at once, so
			// IsSceneLoaded returns false before Unity has finished unloading.
			SceneManager.UnloadSceneAsync(sceneName);
			_loadedScenes.Remove(sceneName);
			SceneLoader sceneLoader = GetLoader(sceneName, true);
			if (sceneLoader != null)
			{
				sceneLoader.LoadedEvent -= OnSceneLoaderLoadedEvent;
				sceneLoader.DoneEvent -= OnSceneLoaderDone;
				_sceneLoaders.Remove(sceneLoader);
			}
		}

	}
}
