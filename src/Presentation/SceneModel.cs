/*
 * Lets derived models open a scene and run a callback once it is ready. OpenScene calls back at
 * once if ScenesLoader lists the scene as loaded. Otherwise it stores one pending name and
 * callback, starts an async load if no loader exists yet, and OnSceneLoaded runs the callback when
 * that scene is reported done. A second OpenScene made while one is still pending is ignored, and
 * its callback never runs.
 */
using System;
using DalleMex.CatsApplication;
using Utils;

namespace DalleMex.Presentation
{
	public class SceneModel : PixelModel<PresentationContext>
	{
		protected SceneModel()
		{
			Context.ModelsContainer.AddInitializable(this);
			Context.ModelsContainer.AddDisposable(this);
		}
		
		public override void Init()
		{
			base.Init();
			Context.ScenesLoader.OnSceneDoneEvent += OnSceneLoaded;
		}

		public override void Dispose()
		{
			base.Dispose();
			Context.ScenesLoader.OnSceneDoneEvent -= OnSceneLoaded;
		}

		private void OnSceneLoaded(string scenename)
		{
			if(_sceneNameToOpen != scenename) { return; }
			
			// The pending state is cleared before the call, so the callback can itself start
			// another OpenScene.
			var onSceneLoadedDelegate = _onSceneLoadedDelegate;
			_onSceneLoadedDelegate = null;
			_sceneNameToOpen = String.Empty;
			onSceneLoadedDelegate();
		}

		protected delegate void OnSceneLoadedDelegate();

		private string _sceneNameToOpen;
		protected OnSceneLoadedDelegate _onSceneLoadedDelegate;

		protected void OpenScene(string sceneName, OnSceneLoadedDelegate onSceneLoadedDelegate)
		{
			if (Context.ScenesLoader.IsSceneLoaded(sceneName))
			{
				onSceneLoadedDelegate();
				return;
			}

			if (!String.IsNullOrEmpty(_sceneNameToOpen))
			{
				return;
			}

			_sceneNameToOpen = sceneName;
			_onSceneLoadedDelegate = onSceneLoadedDelegate;

			SceneLoader sceneLoader = Context.ScenesLoader.GetLoader(_sceneNameToOpen, true);
			if (sceneLoader == null)
			{
				Context.ScenesLoader.Load(_sceneNameToOpen, true);
			}
		}
	}
}
