/*
 * Turns currency-added events into shop prompts: when the event names one of six currencies, the
 * Offers popup opens on that currency's shop. The constructor enrolls the instance with the models
 * container for both initialization and disposal. The container is expected to call Init, which
 * subscribes the handler on the presentation event aggregator, and later Dispose, which removes
 * it.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;

namespace DalleMex.Presentation
{
    public class Currencies : PixelModel<PresentationContext>
    {
        public Currencies()
        {
            Context.ModelsContainer.AddInitializable(this);
            Context.ModelsContainer.AddDisposable(this);
        }

        public override void Init()
        {
            Context.EventAggregator.Register<CurrencyBehaviour.CurrencyAddedEvent>(OnAddCurrency);
        }

        public override void Dispose()
        {
            Context.EventAggregator.Unregister<CurrencyBehaviour.CurrencyAddedEvent>(OnAddCurrency);
        }

        /// <summary>
        /// Each check is a separate if rather than an else chain, but a currency value can equal at
        /// most one of these constants, so at most one popup opens per event. A currency outside
        /// these six opens nothing.
        /// </summary>
        private void OnAddCurrency(CurrencyBehaviour.CurrencyAddedEvent evt)
        {
            if (evt.Currency == GameCurrency.BasicKey)
            {
                Context.PopupModel.OpenPopup(Popup.Offers, new CurrencyShopBehaviour.OpenProperties()
                {
                    Shop = CurrencyShop.BasicKeys
                });
            }
            if (evt.Currency == GameCurrency.GoldenKey)
            {
                Context.PopupModel.OpenPopup(Popup.Offers, new CurrencyShopBehaviour.OpenProperties()
                {
                    Shop = CurrencyShop.GoldenKeys
                });
            }
            if (evt.Currency == GameCurrency.Gem)
            {
                // Example: an event carrying GameCurrency.Gem fails the first two checks and opens
                // Offers preset to CurrencyShop.Gems.
                Context.PopupModel.OpenPopup(Popup.Offers, new CurrencyShopBehaviour.OpenProperties()
                {
                    Shop = CurrencyShop.Gems
                });
            }
            if (evt.Currency == GameCurrency.Gold)
            {
                Context.PopupModel.OpenPopup(Popup.Offers, new CurrencyShopBehaviour.OpenProperties()
                {
                    Shop = CurrencyShop.Gold
                });
            }
            if (evt.Currency == GameCurrency.HeroStone)
            {
                Context.PopupModel.OpenPopup(Popup.Offers, new CurrencyShopBehaviour.OpenProperties()
                {
                    Shop = CurrencyShop.HeroStone
                });
            }
            if (evt.Currency == GameCurrency.Prestige)
            {
                Context.PopupModel.OpenPopup(Popup.Offers, new CurrencyShopBehaviour.OpenProperties()
                {
                    Shop = CurrencyShop.Prestige
                });
            }
        }
    }
}
