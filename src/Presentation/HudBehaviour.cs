/*
 * Drives the city HUD, which hides itself once the game context is ready and is shown or hidden
 * again by the city's ShowHudEvent and HideHudEvent. On Start it announces that the main scene has
 * started. If purchased products are still unclaimed, it then opens a payment summary listing each
 * one by Id and ReferenceId. Its public button methods open the gems offers, mail and friends
 * popups.
 */
using static DalleMex.CatsApplication.Stats;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Multiplayer;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace DalleMex.Presentation
{
	public class HudBehaviour : Behaviour
	{
		public ButtonElement FriendsButton;
		public ButtonElement MailButton;
		public ButtonElement PlayerButton;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			// The HUD starts hidden; only a ShowHudEvent brings it back.
			HideHud();
		}

		private void Start()
		{
			Context.MainContext.EventAggregator.Trigger(typeof(MainSceneStartedEvent));
			if(GameContext.ProductsModel.HasUnclaimedProducts())
			{
				var products = GameContext.ProductsModel.GetUnclaimedProducts();
				// Each unclaimed product becomes one PaymentBackendData entry, in the order
				// GetUnclaimedProducts returns them.
				var payments = new List<PaymentBackendData>();
				foreach(var product in products)
				{
					payments.Add(new PaymentBackendData
					{
						Id = product.Id,
						ReferenceId = product.ReferenceId
					});
				}
				Context.PopupModel.OpenPopup(Popup.PaymentSummary, new PaymentSummaryBehaviour.PaymentSummaryProperties
				{
					Payments = payments
				});
			}
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			EventAggregator.Register<CityBehaviour.ShowHudEvent>(OnShowHudEvent);
			EventAggregator.Register<CityBehaviour.HideHudEvent>(OnHideHudEvent);
		}


		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			EventAggregator.Unregister<CityBehaviour.ShowHudEvent>(OnShowHudEvent);
			EventAggregator.Unregister<CityBehaviour.HideHudEvent>(OnHideHudEvent);
		}

		private void OnHideHudEvent(CityBehaviour.HideHudEvent evt)
		{
			HideHud();
		}

		private void OnShowHudEvent(CityBehaviour.ShowHudEvent evt)
		{
			ShowHud();
		}

		private void HideHud()
		{
			// Hiding deactivates the whole HUD GameObject, buttons included.
			gameObject.SetActive(false);
		}

		private void ShowHud()
		{
			gameObject.SetActive(true);
		}

		public void OnOffersButton()
		{
			// The offers button opens the shared currency shop popup set to the gems shop.
			Context.PopupModel.OpenPopup(Popup.Offers, new CurrencyShopBehaviour.OpenProperties
			{
				Shop = CurrencyShop.Gems
			});
		}

		public void OnMailButton()
		{
			Context.PopupModel.OpenPopup<PopupProperties>(Popup.Mails);
		}

		public void OnFriendsClicked()
		{
			Context.PopupModel.OpenPopup<PopupProperties>(Popup.Friends);
		}
	}
}
