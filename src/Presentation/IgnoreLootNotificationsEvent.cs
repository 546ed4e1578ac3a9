/*
 * Event telling a core loop to ignore loot notifications; carries only that loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct IgnoreLootNotificationsEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
