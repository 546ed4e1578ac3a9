/*
 * Skill use request; each side is a bool, with true meaning the left team.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightUseSkillRequested : IEvent
	{
		public CoreLoop CoreLoop;
		public int Slot;
		public bool IsLeftTeam;
		public string SkillId;
		public int TargetSlot;
		public bool TargetIsLeftTeam;
	}
}
