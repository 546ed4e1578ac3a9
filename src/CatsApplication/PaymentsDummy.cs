/*
 * Payments here never reach a store: the setup, test and product lookup calls do nothing, and a
 * purchase succeeds at once. MakePurchase raises PurchaseVerifiedEvent and then opens the payment
 * summary popup. It reaches that popup through the presentation context of the MainContext given
 * at construction.
 */
using System;
using System.Collections.Generic;
using DalleMex.Libraries.Payments;
using DalleMex.Multiplayer;
using DalleMex.Presentation;

namespace DalleMex.CatsApplication
{
    public class PaymentsDummy : IPayments
    {
	    public event EventHandler<PurchaseVerifiedEventArgs> PurchaseVerifiedEvent;
	    public event EventHandler<PurchaseFailedEventArgs> PurchaseFailedEvent;

	    private MainContext _mainContext;

	    public PaymentsDummy(MainContext context)
	    {
		    _mainContext = context;
	    }

	    public void Init(string playerId, string apiUrl, Store targetStore, List<ProductDefinition> products, int maxRetryCount = 5, int retryWaitSeconds = 2)
	    {
	    }

	    public void TestUnityPurchase(string productStoreId)
	    {
	    }

	    public void TestConfirmPendingPurchase(string productId)
	    {
	    }

	    public void MakePurchase(string productStoreId, string productReferenceId)
	    {
		    // The summary gets a one-item list with a fixed Id of 1 and the caller's reference id;
		    // the store id is not used.
		    List<PaymentBackendData> payments = new List<PaymentBackendData>();
		    payments.Add(new PaymentBackendData(){Id = 1, ReferenceId =  productReferenceId});
		    
		    PurchaseVerifiedEvent(this, new PurchaseVerifiedEventArgs());
		    
		    // The popup opens after the verified event's handlers have run, because the event is
		    // raised synchronously just before.
		    PresentationContext presentationContext = _mainContext.CommonApplication.GetContext<PresentationContext>();
		    presentationContext.PopupModel.OpenPopup(Popup.PaymentSummary,
			    new PaymentSummaryBehaviour.PaymentSummaryProperties()
			    {
				    Payments = payments
			    });
	    }

	    public ProductInfo GetProductInfo(string productStoreId)
	    {
		    // Any id gives the default ProductInfo.
		    return default(ProductInfo);
	    }

	    public void Dispose()
	    {
	    }
    }
}
