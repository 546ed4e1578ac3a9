namespace DalleMex.Presentation
{
	using Common;

	/// <summary>
	/// Asks the campaign fight to pick a random seed for its next fights.
	/// </summary>
	public struct CampaignSetRandomSeedEvent : IEvent
	{
	}
}
