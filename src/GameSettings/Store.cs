/*
 * App store targets, with None as the zero default value.
 */
namespace DalleMex.GameSettings{	public enum Store
	{
		None,
		GooglePlay,
		Amazon,
		AppleStore
	}
}
