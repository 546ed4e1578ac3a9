/*
 * Retirement market that keeps the None core loop and sets its own popup id and market. While
 * open, it shows the balances for currency id 2 and the refresh price, both given as price
 * entries.
 */
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class RetirementMarketBehaviour : MarketBehaviour
    {
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            PopupId = Popup.RetirementMarket;

            SetMarketId(Market.Retirement);
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
	        base.OnActivateStarted(properties);
			
	        var currencies = new List<Price>()
	        {
				new Price() {Id = 2, Type = PriceType.Currencies},
				_refreshPrice
			};

			ShowCurrenciesFromPrice(currencies, TextAnchor.UpperCenter);
        }

        public override void OpenWithUnknownProperties(UnknownPopupProperties properties)
        {
			base.OpenWithUnknownProperties(properties);

			// The view opens with empty properties when the base handling did not activate it.
			if (IsActive == false)
			{
				ActivateView(new PopupProperties());
			}
		}
    }
}
