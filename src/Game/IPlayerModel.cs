/*
 * Player level, xp cap, avatar, name, counts and ids, plus a setter for the start id.
 */
namespace DalleMex.Game
{
	public interface IPlayerModel
	{
		int GetLevel();

		long GetMaxXp();
		
		int GetAvatarId();

		string GetName();
		
		int GetSessionCount();
		
		int GetPlayerId();

		void SetStartId(int defId);
		int GetStartId();
	}
}
