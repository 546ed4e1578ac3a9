/*
 * Event asking a core loop to add time, given as float seconds.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct AddTimeRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public float Seconds;
	}
}
