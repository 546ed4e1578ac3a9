/*
 * Asks the city view to show itself through a ShowCityRequestedEvent.
 */
namespace DalleMex.Presentation
{
	public class CityShowTutorialAction : TutorialAction
	{
		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new CityBehaviour.ShowCityRequestedEvent());
		}
	}
}
