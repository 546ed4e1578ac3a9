/*
 * Pause request for a core loop; the Pause flag chooses pausing or unpausing.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct PauseRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public bool Pause;
	}
}
