/*
 * Turns the generic market into the base market for the Market core loop, so it opens and closes
 * through loop events, and shows gem and gold balances while open.
 */
using System.Collections.Generic;
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public class BaseMarketBehaviour : MarketBehaviour
    {
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            // Assigned after the base call, because MarketBehaviour.OnGameContextReady sets
            // CoreLoop to None.
            CoreLoop = CoreLoop.Market;

            SetMarketId(Market.Base);
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);

            var currencies = new List<GameCurrency>()
            {
                GameCurrency.Gem, GameCurrency.Gold
            };

            ShowCurrencies(currencies);
        }
    }
}
