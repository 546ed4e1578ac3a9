/*
 * Holder that wraps the player's profile session data.
 */
namespace DalleMex.CatsApplication
{
	public class PlayerProfileData
	{
		public PlayerProfileSessionData Session;
	}
}
