/*
 * Squad change event with a flag telling whether the squad is full.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct SquadChangedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public bool IsSquadFull;
	}
}
