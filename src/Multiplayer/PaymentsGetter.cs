/*
 * Fetches new payments from the backend when asked and shows them in the payment summary popup.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;

namespace DalleMex.Multiplayer
{
    /// Model
    public class PaymentsGetter : PixelModel<MultiplayerContext>
    {
        public PaymentsGetter()
        {

        }

        public void OnNewPayments()
        {
            // The handler is registered before the request is sent, so the response event has a
            // listener waiting when it arrives.
            Context.EventAggregator.RegisterOnce<PaymentsGetRequest.PaymentsObtainedEvent>(OnPaymentsObtained, HandlerPriority.BEFORE_NORMAL);
            Context.BackendRequestsModel.SendGetRequest<PaymentsGetRequest>(TaskPriority.Immediate);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removes the handler in case the response had not arrived before disposal.
            Context.EventAggregator.Unregister<PaymentsGetRequest.PaymentsObtainedEvent>(OnPaymentsObtained);
        }

        private void OnPaymentsObtained(PaymentsGetRequest.PaymentsObtainedEvent evt)
        {
            // The popup is opened through the presentation context, fetched from the common
            // application; the event's payments are passed on as the popup's properties.
            var presentationContext = Context.CommonApplication.GetContext<PresentationContext>();
            presentationContext.PopupModel.OpenPopup<PaymentSummaryBehaviour.PaymentSummaryProperties>(Popup.PaymentSummary, 
                new PaymentSummaryBehaviour.PaymentSummaryProperties
                {
                    Payments = evt.Payments
                });
        }
    }
}
