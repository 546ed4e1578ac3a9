/*
 * Wraps the payments library for the game. It chooses a real or dummy backend from the online flag
 * and initializes it with the player's id, the verification URL and the product list. It turns the
 * backend's verified and failed callbacks into aggregator events. The models container drives Init
 * and Dispose, while SetProducts sets the flag that Dispose checks.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using DalleMex.Libraries.Payments;

namespace DalleMex.CatsApplication
{
	public class PaymentsModel : PixelModel<MainContext>
	{
		public const string CURRENCY_SHOP_PRODUCT_PREFIX = "CS";
		private readonly IPayments _payments;
		private bool _initialized;

		public PaymentsModel()
		{
			// Registering here lets the container call Init and Dispose on this model.
			Context.ModelsContainer.AddInitializable(this);
			Context.ModelsContainer.AddDisposable(this);

			if (Context.GameSettings.OnlineGame)
			{
				_payments = new Payments(Context.CoroutineStarter);
			}
			else
			{
				_payments = new PaymentsDummy(Context);
			}
		}

		public override void Init()
		{
			_payments.PurchaseVerifiedEvent += OnPurchaseVerified;
			_payments.PurchaseFailedEvent += OnPurchaseFailed;
			
			Context.EventAggregator.Register<UnityPurchaseTestEvent>(OnUnityPurchaseTestHandler);
			Context.EventAggregator.Register<UnityPurchaseVerifyEvent>(OnUnityPurchaseVerifyHandler);
		}

		public void SetProducts(List<ProductDefinition> products)
		{
			_payments.Init(Context.Session.playerId.ToString(), Context.Backend.GetUrl(Urls.paymentVerification), Store.GooglePlay, products, 5, 5);
			// Dispose checks this flag, so it unsubscribes and disposes the payments object only
			// after SetProducts has run.
			_initialized = true;
		}

		public override void Dispose()
		{
			if (_initialized)
			{
				_payments.PurchaseVerifiedEvent -= OnPurchaseVerified;
				_payments.PurchaseFailedEvent -= OnPurchaseFailed;
				_payments.Dispose();
				Context.EventAggregator.Unregister<UnityPurchaseTestEvent>(OnUnityPurchaseTestHandler);
				Context.EventAggregator.Unregister<UnityPurchaseVerifyEvent>(OnUnityPurchaseVerifyHandler);
			}
		}

		private void OnPurchaseFailed(object sender, PurchaseFailedEventArgs e)
		{
			Context.EventAggregator.Trigger(typeof(PurchaseFailedEvent));
		}

		private void OnPurchaseVerified(object sender, PurchaseVerifiedEventArgs e)
		{
			// Offline games skip the external purchase trackers but still raise
			// PurchaseVerifiedEvent.
			if (Context.GameSettings.OnlineGame)
			{
				// The amount goes through Convert.ToDecimal and is narrowed to float for this
				// tracker; the next call receives it unchanged.
				Context.FacebookModel.TrackPurchase(e.VerifyMessage.store_id, (float)Convert.ToDecimal(e.VerifyMessage.amount), e.VerifyMessage.currency);
				Context.AppsFlyerModel.TrackPurchase(e.VerifyMessage.store_id, e.VerifyMessage.amount, e.VerifyMessage.currency);
			}
			
			Context.EventAggregator.Trigger(typeof(PurchaseVerifiedEvent));
		}

		private void OnUnityPurchaseTestHandler(UnityPurchaseTestEvent evt)
		{
			// Test hook that buys one fixed product id.
			_payments.TestUnityPurchase("steamcats_01");
		}

		private void OnUnityPurchaseVerifyHandler(UnityPurchaseVerifyEvent evt)
		{
		}

		public void PurchaseProduct(string productStoreId, string productReferenceId)
		{
			// Both events are raised before MakePurchase, so listeners see them ahead of any
			// result event.
			Context.EventAggregator.Trigger(typeof(PurchaseStartedEvent));
			Context.EventAggregator.Trigger(new ApplicationPauseModel.NoResetartRequestedEvent());
			_payments.MakePurchase(productStoreId, productReferenceId);
		}

		public ProductInfo GetProductInfo(string productId)
		{
			ProductInfo productInfo = _payments.GetProductInfo(productId);
			return productInfo;
		}
	}
}
