/*
 * Icon variants Background 0, Icon 1 and Full 2; IHeroDataReadOnly.GetElementIcon defaults to
 * Full.
 */
namespace DalleMex.Game
{
	public enum ElementIconType
	{
		Background,
		Icon,
		Full
	}
}
