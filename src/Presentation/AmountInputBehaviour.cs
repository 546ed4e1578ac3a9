/*
 * Popup for entering a whole-number amount: opening seeds the input field with a starting amount
 * and a cap, and OK reads the field, deactivates the popup and broadcasts the amount as an event.
 */
using DalleMex.Common;

namespace DalleMex.Presentation {
    public class AmountInputBehaviour : PopupBehaviour<AmountInputBehaviour.OpenProperties> {

	    public class OpenProperties : PopupProperties {
		    public long Amount;
		    public long MaxAmount;
	    }
	    public struct OnAmountSelectedEvent : IEvent {
		    public long Amount;
	    }

	    public InputFieldElement AmountInputField;
	    public TextButtonElement OKButton;


		public override void OnGameContextReady() {
			base.OnGameContextReady();
			PopupId = Popup.AmountInput;
		}
		protected override void OnActivateStarted(OpenProperties properties) {
			base.OnActivateStarted(properties);
			
			AmountInputField.SetLongValue( properties.Amount );
			AmountInputField.SetMaxValue( properties.MaxAmount);
		}
		protected override void Localize() {
			OKButton.SetText( "OK" );
		}
		public void OnOkClicked() {
			// The value is read before DeactivateView, so the event carries what was entered when
			// OK was pressed.
			long amount = AmountInputField.GetLongValue();
			DeactivateView( true );

			EventAggregator.Trigger( new OnAmountSelectedEvent()
			{
				Amount = amount
			} );
		}
	}
}
