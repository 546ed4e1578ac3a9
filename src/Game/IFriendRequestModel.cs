namespace DalleMex.Game
{
	/// <summary>
	/// Read-only view of the friend request model.
	/// </summary>
	public interface IFriendRequestModel
	{
	}
}
