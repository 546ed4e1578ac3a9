/*
 * On ShowStartSelectorEvent it loads the StartSelector scene with its own SceneLoader, outside
 * ScenesLoader, and raises StartSelectorLoadedEvent on the main aggregator when that loader
 * reports done.
 */
using DalleMex.CatsApplication;
using static DalleMex.Preloader.ApplicationStart;
using Utils;

namespace DalleMex.Presentation
{
	public class StartSelectorLoader : PixelModel<PresentationContext>
	{
		public StartSelectorLoader()
		{
			Context.ModelsContainer.AddInitializable(this);
			Context.ModelsContainer.AddDisposable(this);
		}

		/// <summary>
		/// The handler is registered in Init and removed in Dispose, so the selector loads only
		/// while this model is initialized.
		/// </summary>
		public override void Init()
		{
			Context.MainContext.EventAggregator.Register<ShowStartSelectorEvent>(OnShowStartSelector);
		}

		public override void Dispose()
		{
			Context.MainContext.EventAggregator.Unregister<ShowStartSelectorEvent>(OnShowStartSelector);
		}

		private void OnShowStartSelector(ShowStartSelectorEvent evt)
		{
			var sceneLoader = new SceneLoader();
			sceneLoader.Load("StartSelector", true);
			sceneLoader.DoneEvent += OnStartSelectorSceneLoaded;
		}

		private void OnStartSelectorSceneLoaded(SceneLoader sceneloader)
		{
			Context.MainContext.EventAggregator.Trigger(typeof(StartSelectorLoadedEvent));
		}
	}
}
