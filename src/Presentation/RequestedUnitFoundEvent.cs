/*
 * Event carrying a found Unit together with its view and read-only hero data.
 */
namespace DalleMex.Presentation
{
	using FightCore;
	using Game;
	using Common;

	public struct RequestedUnitFoundEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public Unit Unit;
		public UnitView UnitView;
		public IHeroDataReadOnly HeroData;
	}
}
