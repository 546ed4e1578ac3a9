/*
 * Wraps a player's session data in one reference field.
 */
namespace DalleMex.Game
{
    public class PlayerData
    {
        public PlayerSessionData Session;
    }
}
