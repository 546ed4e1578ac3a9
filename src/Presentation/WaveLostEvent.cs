/*
 * Event for a lost wave, carrying only its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct WaveLostEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
