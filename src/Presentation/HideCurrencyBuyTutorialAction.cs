/*
 * Tutorial step with no parameters that publishes a HideCurrencyBuyEvent.
 */
namespace DalleMex.Presentation
{
    public class HideCurrencyBuyTutorialAction : TutorialAction
    {
        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new CurrencyBehaviour.HideCurrencyBuyEvent());
        }
    }
}
