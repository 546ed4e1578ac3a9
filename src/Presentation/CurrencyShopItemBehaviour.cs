/*
 * One offer cell in the currency shop. SetDefinition loads the offer's price and reward from the
 * offers model, shows the reward icon and amount, and labels the buy button by price type.
 * OnBuyClicked routes by price type: store products go to the payments model, Ad plays a rewarded
 * video, and free or affordable offers raise OnBuyOfferClickedEvent for the shop popup. Otherwise
 * the button shows a negative response.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class CurrencyShopItemBehaviour : Behaviour
    {
        public Image Icon;
        public TextMeshProUGUI Text;
        public PriceButtonElement BuyButton;

        private Price _price;
        private OfferDefData _definition;
        private Reward _reward;

        /// <summary>
        /// The tooltip opened by OnDetailClicked gets this depth plus one, 46.
        /// </summary>
        private const int OFFERS_CAMERA_DEPTH = 45;

        private void OnRewardedVideoFinished(VideoAdStatus status)
        {
            if (status == VideoAdStatus.Finished)
            {
                // Only a video with Finished status grants the offer; any other status does
                // nothing.
                EventAggregator.Trigger(new OnBuyOfferClickedEvent { OfferId = _definition.def_id });
            }
        }

        public void SetDefinition(OfferDefData definition)
        {
            _definition = definition;
            _price = GameContext.OffersModelReadOnly.GetOfferPrice(_definition.id);
            _reward = GameContext.OffersModelReadOnly.GetOfferReward(_definition.id);

            // Gold, HeroStone and Prestige rewards have their shown amount replaced by
            // GetBetaAmount before display.
            if (_reward.TypeId == (int) GameCurrency.Gold || _reward.TypeId == (int) GameCurrency.HeroStone || _reward.TypeId == (int) GameCurrency.Prestige)
            {
                _reward.Amount = Utils.CurrencyShopBetaAmount.GetBetaAmount(_reward.TypeId, _reward.Amount, GameContext);
            }

            SetPrice();
            SetReward();
        }

        private void SetReward()
        {
            Icon.sprite = AssetModel.GetSprite(GameContext.CurrencyModelReadOnly.GetCurrencySpriteId((GameCurrency) _reward.TypeId));
            Text.text = Utils.NumberFormatter.ToFormattedString(_reward.Amount);
        }

        private void SetPrice()
        {
            if (_price.Type == PriceType.Free)
            {
                BuyButton.SetText("Free");
                BuyButton.HidePrice();
            }
            else if (_price.Type == PriceType.Ad)
            {
                BuyButton.SetText("Ad <3");
                BuyButton.HidePrice();
            }
            else if (_price.Type == PriceType.Products)
            {
                ProductDefData productDef = GameContext.DefinitionsModel.ProductsDefModel.GetDefinition(_price.Id, false, true);
                Libraries.Payments.ProductInfo productInfo = Context.MainContext.PaymentsModel.GetProductInfo(productDef.google_id);
                BuyButton.HidePrice();
                // The label joins the ISO code and the localized price with a space, for example
                // "USD 0.99".
                BuyButton.SetText(productInfo.IsoCurrencyCode + " " + productInfo.LocalizedPrice);
            }
            else
            {
                BuyButton.SetText("Buy");
                BuyButton.DrawPrice(_price);
            }
        }

        public void OnDetailClicked()
        {
            PresentationContext.Tooltips.ShowTooltip(_reward, OFFERS_CAMERA_DEPTH + 1);
        }

        public void OnBuyClicked()
        {
            if (_price.Type == PriceType.Products)
            {
                ProductDefData productDef = GameContext.DefinitionsModel.ProductsDefModel.GetDefinition(_price.Id, false, true);
                // The purchase is tagged "CS" plus the offer id, so offer 12 gives "CS12"; no buy
                // event is raised from this branch.
                Context.MainContext.PaymentsModel.PurchaseProduct(productDef.google_id, "CS" + _definition.def_id);
            }
            else if (_price.Type == PriceType.Ad)
            {
                PresentationContext.AdsProvider.PlayRewardedVideo(OnRewardedVideoFinished, "currency_shop_buy");
            }
            else if (_price.Type == PriceType.Free || GameContext.PriceModelReadOnly.CheckAmount(_price))
            {
                EventAggregator.Trigger(new OnBuyOfferClickedEvent { OfferId = _definition.def_id });
            }
            else
            {
                BuyButton.ShowNegativeResponse(Color.red, "Not enough resources...");
            }
        }

        /// <summary>
        /// Raised by this cell and handled by CurrencyShopBehaviour.OnBuyOfferClicked.
        /// </summary>
        public struct OnBuyOfferClickedEvent : IEvent
        {
            public int OfferId;
        }
    }
}
