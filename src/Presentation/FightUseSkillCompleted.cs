/*
 * Completion event with the same fields as FightUseSkillRequested: user slot and side, skill id,
 * target slot and side.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightUseSkillCompleted : IEvent
	{
		public CoreLoop CoreLoop;
		public int Slot;
		public bool IsLeftTeam;
		public string SkillId;
		public int TargetSlot;
		public bool TargetIsLeftTeam;
	}
}
