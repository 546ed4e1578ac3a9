/*
 * Analytics sink for campaign stage starts and player level-ups, each identified by an integer id.
 */
namespace DalleMex.Presentation
{
	public interface IAnalyticsProvider
	{
		void CampaignStageStart(int id);

		void PlayerLevelUp(int id);
	}
}
