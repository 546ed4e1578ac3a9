/*
 * Event to spawn fight units, carrying only the core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct SpawnFightUnits : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
