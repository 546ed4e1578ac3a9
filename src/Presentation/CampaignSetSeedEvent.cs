/*
 * Event carrying an integer seed for the campaign; it has no core loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct CampaignSetSeedEvent : IEvent
	{
		public int Seed;
	}
}
