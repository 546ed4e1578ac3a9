/*
 * Request to show text for a duration at a unit chosen by slot and team side.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightSmallTalkRequested : IEvent
	{
		public CoreLoop CoreLoop;
		public int Slot;
		public bool IsLeftTeam;
		public string Text;
		public float Duration;
	}
}
