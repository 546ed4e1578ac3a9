/*
 * Event for a won wave, giving the wave as an int.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct WaveWonEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public int Wave;
	}
}
