/*
 * Tutorial step with no parameters that publishes a ShowCurrencyBuyEvent; it is the counterpart of
 * HideCurrencyBuyTutorialAction.
 */
namespace DalleMex.Presentation
{
    public class ShowCurrencyBuyTutorialAction : TutorialAction
    {
        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new CurrencyBehaviour.ShowCurrencyBuyEvent());
        }
    }
}
