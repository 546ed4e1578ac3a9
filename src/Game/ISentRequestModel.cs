namespace DalleMex.Game
{
	/// <summary>
	/// Read-only view of the sent friend request model.
	/// </summary>
	public interface ISentRequestModel
	{
	}
}
