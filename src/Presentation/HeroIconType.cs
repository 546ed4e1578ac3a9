/*
 * Places a hero icon can appear in; Generic is the zero default.
 */
namespace DalleMex.Presentation{	public enum HeroIconType
	{
		Generic,
		Squad,
		Evolve,
		AltarList,
		TrainingCamp,
		SquadList,
		AltarSlot
	}
}
