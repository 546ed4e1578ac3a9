/*
 * Raises a CampaignSetRandomSeedEvent when executed; it reads no parameters of its own.
 */
namespace DalleMex.Presentation
{
	public class CampaignSetRandomSeedTutorialAction : TutorialAction
	{
		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new CampaignSetRandomSeedEvent());
		}
	}
}
