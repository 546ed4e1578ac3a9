/*
 * Event saying the last fight of a stage was won, carrying its loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct LastFightInStageWonEvent : IEvent
	{
		public CoreLoop CoreLoop;
	}
}
