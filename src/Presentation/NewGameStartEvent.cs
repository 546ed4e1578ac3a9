namespace DalleMex.Presentation
{
	using Common;

	/// <summary>
	/// Raised when the tutorials start while the first tutorial group is still enabled: a new game.
	/// </summary>
	public struct NewGameStartEvent : IEvent
	{
	}
}
