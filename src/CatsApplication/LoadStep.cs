/*
 * Loading step names with implicit values, from None at 0 to ShowMainScene at 13.
 */
namespace DalleMex.CatsApplication
{
	public enum LoadStep
	{
		None,
		ShowSplash,
		ShowPreloader,
		CreateContexts,
		Load,
		LoadDefinitions,
		LoadAssets,
		LoadCoreScenes,
		GetUrls,
		Login,
		LoadProgress,
		PreloaderEnd,
		StartPresentationContext,
		ShowMainScene
	}
}
