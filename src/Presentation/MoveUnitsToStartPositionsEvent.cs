/*
 * Request to move units to their start positions, with a first-wave flag, a direction flag, and
 * each side's current wave.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct MoveUnitsToStartPositionsEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public bool IsFirstWave;
		public bool IsGoingRight;
		public int CurrentWaveLeft;
		public int CurrentWaveRight;
	}
}
