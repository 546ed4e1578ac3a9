/*
 * Squad slot kinds; Basic is first, so it is the default value.
 */
namespace DalleMex.Game{	public enum SquadSlotType
	{
		Basic,
		Leader,
		Disabled
	}
}
