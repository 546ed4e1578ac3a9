/*
 * Sets up the shared market view for the guild market. When the game context is ready it sets the
 * popup and market ids, and on activation it shows the currency for price id 2 together with the
 * refresh price, anchored upper center.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{

public class GuildMarketBehaviour : MarketBehaviour
{
    public override void OnGameContextReady()
    {
        base.OnGameContextReady();
        PopupId = Popup.GuildMarket;
        SetMarketId(Market.Guild);
    }

    protected override void OnActivateStarted(PopupProperties properties)
    {
        base.OnActivateStarted(properties);
        var prices = new List<Price>();
        prices.Add(new Price(){Id = 2, Type = PriceType.Currencies});
        prices.Add(_refreshPrice);
        ShowCurrenciesFromPrice(prices, TextAnchor.UpperCenter);
    }
}
}
