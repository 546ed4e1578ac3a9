/*
 * Prestige market that keeps the None core loop, so closing follows normal popup handling. It sets
 * its popup id and market, then shows the gem balance plus the currency obtained by casting the
 * refresh price id to GameCurrency.
 */
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class PrestigeMarketBehaviour : MarketBehaviour
    {
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            PopupId = Popup.PrestigeMarket;

            SetMarketId(Market.Prestige);
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
	        base.OnActivateStarted(properties);

			var currencies = new List<GameCurrency>()
			{
				GameCurrency.Gem, (GameCurrency)_refreshPrice.Id
            };

			ShowCurrencies(currencies, TextAnchor.UpperCenter);
        }

		public override void OpenWithUnknownProperties(UnknownPopupProperties properties)
		{
			base.OpenWithUnknownProperties(properties);

			// If the base handling left the view closed, it is opened with empty properties.
			if (IsActive == false)
			{
				ActivateView(new PopupProperties());
			}
		}
	}
}
