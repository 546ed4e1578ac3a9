/*
 * Session data for the player profile, holding only the player's name.
 */
namespace DalleMex.CatsApplication
{
	public class PlayerProfileSessionData : ISessionData
	{
		public string Name;
	}
}
