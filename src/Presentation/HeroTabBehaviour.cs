/*
 * Base for hero tabs. It holds the shown hero for subclasses, leaves Draw empty for them to
 * override, and manages the currencies panel for the parent view. ShowCurrenciesFromPrice keeps
 * only currency-type prices and opens the panel with their ids. Deactivating the parent triggers a
 * revert event for that parent.
 */
using System;
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HeroTabBehaviour : TabBehaviour
    {
        protected IHeroDataReadOnly _heroData;

        public virtual void Draw(IHeroDataReadOnly heroData, bool readOnly)
        {

        }

        public override void OnDeactivateParent()
        {
            RevertCurrencies();
        }

        protected void ShowNoCurrencies()
        {
            ShowCurrenciesFromPrice(new List<Price>());
        }

        protected void ShowCurrenciesFromPrice(List<Price> priceList)
        {
            List<GameCurrency> currencyIds = new List<GameCurrency>();

            foreach (Price price in priceList)
            {
                if (price.Type == PriceType.Currencies)
                {
                    // Price.Id is cast directly to GameCurrency, so currency prices must carry ids
                    // that match that enum.
                    currencyIds.Add((GameCurrency)price.Id);
                }
            }

            Context.PanelModel.OpenPanel<CurrenciesPanel.CurrenciesPanelProperties>(Panel.CurrenciesUI, new CurrenciesPanel.CurrenciesPanelProperties
            {
                Currencies = currencyIds,
                Behaviour = _parent,
                ChildAlignment = TextAnchor.UpperRight
            });
        }

        private void RevertCurrencies()
        {
            EventAggregator.Trigger(new CurrenciesPanel.OnRevertCurrenciesEvent
            {
                Behaviour = _parent
            });
        }
    }
}
