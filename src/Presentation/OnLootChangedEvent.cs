/*
 * Loot change event with two flags, loot ready and loot full, for a loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct OnLootChangedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public bool IsLootReady;
		public bool IsLootFull;
	}
}
