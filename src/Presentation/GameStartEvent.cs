namespace DalleMex.Presentation
{
	using Common;

	/// <summary>
	/// Raised when the tutorials start after the first tutorial group is done.
	/// </summary>
	public struct GameStartEvent : IEvent
	{
	}
}
