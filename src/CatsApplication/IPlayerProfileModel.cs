/*
 * Get and set pair for the player's name as a string.
 */
namespace DalleMex.CatsApplication
{
	public interface IPlayerProfileModel
	{
		string GetName();
		void SetName(string value);
	}
}
