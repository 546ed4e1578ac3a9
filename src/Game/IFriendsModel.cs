namespace DalleMex.Game
{
	/// <summary>
	/// Read-only view of the friend list model.
	/// </summary>
	public interface IFriendsModel
	{
	}
}
