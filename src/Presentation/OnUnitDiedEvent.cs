/*
 * Event for a unit death, carrying read-only hero data and the unit view.
 */
namespace DalleMex.Presentation
{
	using FightCore;
	using Game;
	using Common;

	public struct OnUnitDiedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public IHeroDataReadOnly HeroData;
		public UnitView UnitView;
	}
}
