/*
 * Mutable value type for one squad slot: id, position, slot and hero kinds, and unlock level.
 */
namespace DalleMex.Game{
	public struct SquadSlotDefinition
	{
		public int Id;
		public int Position;
		public SquadSlotType SquadSlotType;
		public SquadHeroType SquadHeroType;
		public int UnlockLevel;
	}
}
