/*
 * Event handing over a newly created parallax fight background with its core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct FightBackgroundCreatedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public ParallaxBackground ParallaxBackground;
	}
}
