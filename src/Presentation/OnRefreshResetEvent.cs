/*
 * Event with a core loop and a flag saying whether reset is ready.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnRefreshResetEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public bool ResetIsReady;
	}
}
