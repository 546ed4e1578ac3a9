/*
 * Two loading actions, with Splash as 0 and Preloader as 1.
 */
namespace DalleMex.CatsApplication
{
	public enum LoadAction
	{
		Splash,
		Preloader
	}
}
