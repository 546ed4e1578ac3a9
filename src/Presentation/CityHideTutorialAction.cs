/*
 * Asks the city view to hide through a HideCityRequestedEvent.
 */
namespace DalleMex.Presentation
{
	public class CityHideTutorialAction : TutorialAction
	{
		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new CityBehaviour.HideCityRequestedEvent());
		}
	}
}
