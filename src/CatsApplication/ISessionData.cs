namespace DalleMex.CatsApplication
{
	/// <summary>
	/// Marker for a block of saved progress that a session model loads and exports.
	/// </summary>
	public interface ISessionData
	{
	}
}
