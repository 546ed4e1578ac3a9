namespace DalleMex.Presentation
{
	using Common;

	/// <summary>
	/// Asks the campaign fight to restart the current stage.
	/// </summary>
	public struct CampaignRestartStageRequestedEvent : IEvent
	{
	}
}
