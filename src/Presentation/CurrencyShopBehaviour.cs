/*
 * Offer shop popup that lists offers in a recycled scroll view, filtered to one CurrencyShop tab.
 * It can be opened directly with properties or through a link whose "tab" property names the tab.
 * Either way Show sets the title, the currency bar and the filtered offer list, then syncs the
 * filter buttons. Buy clicks raised by item cells become GiveOfferRewardsCommandInputData
 * commands. Store purchase events from the main context show or hide a connecting overlay.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Shared.Utils;
using DalleMex.CatsApplication;

namespace DalleMex.Presentation
{
    public class CurrencyShopBehaviour : PopupBehaviour<CurrencyShopBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public CurrencyShop Shop;
        }

        /// <summary>
        /// The tab currently shown; FilterData compares its enum name with each offer's shop
        /// string.
        /// </summary>
        private CurrencyShop _shopType;

        public TextMeshProUGUI TitleText;
        public FilterElement FilterElement;
        public GameObject ConnectingBackground;

        public CurrencyShopItemScrollModel ScrollModel;
        public LoopScrollRect ScrollView;

        /// <summary>
        /// Created on first activation and reused afterwards, so the offer list is read from the
        /// offers model only that once.
        /// </summary>
        private ScrollPanel<OfferDefData> _scrollPanel;

        /// <summary>
        /// Set to false while Show updates the filter buttons, so any filter events raised during
        /// that update are ignored rather than calling Show again.
        /// </summary>
        private bool _updateOnFilter;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            PopupId = Popup.Offers;
        }

        #region ContextHandler

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<CurrencyShopItemBehaviour.OnBuyOfferClickedEvent>(OnBuyOfferClicked, HandlerPriority.NORMAL, false);

            ((ModuleContext)Context.MainContext).EventAggregator.Register<PurchaseStartedEvent>(OnPurchaseStartedHandler, HandlerPriority.NORMAL, false);
            ((ModuleContext)Context.MainContext).EventAggregator.Register<PurchaseFailedEvent>(OnPurchaseFailedHandler, HandlerPriority.NORMAL, false);
            ((ModuleContext)Context.MainContext).EventAggregator.Register<PurchaseVerifiedEvent>(OnPurchaseVerifiedHandler, HandlerPriority.NORMAL, false);

            FilterElement.OnFilterEvent += OnFilterItems;

            ScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<CurrencyShopItemBehaviour.OnBuyOfferClickedEvent>(OnBuyOfferClicked);

            ((ModuleContext)Context.MainContext).EventAggregator.Unregister<PurchaseStartedEvent>(OnPurchaseStartedHandler);
            ((ModuleContext)Context.MainContext).EventAggregator.Unregister<PurchaseFailedEvent>(OnPurchaseFailedHandler);
            ((ModuleContext)Context.MainContext).EventAggregator.Unregister<PurchaseVerifiedEvent>(OnPurchaseVerifiedHandler);

            FilterElement.OnFilterEvent -= OnFilterItems;

            ScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        #endregion ContextHandler

        /// <summary>
        /// Called by the scroll model for each cell it binds; it sets up the recycled cell for the
        /// offer at this index and re-enables its button.
        /// </summary>
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            CurrencyShopItemBehaviour item = cell.GetComponent<CurrencyShopItemBehaviour>();
            OfferDefData definition = _scrollPanel.GetDataAtIndex(index);

            item.SetDefinition(definition);

            item.GetComponent<Button>().interactable = true;
        }

        private void Show(CurrencyShop shopType)
        {
            _shopType = shopType;

            // The title is looked up by the tab's enum name, for example "Gold"; if no text is
            // found the title is left empty.
            UITextDefData uIText = DefinitionsModel.UITextsDefModel.GetDefinition(_shopType.ToString(), false);
            if (uIText != null)
            {
                TitleText.text = uIText.text;
            }
            else
            {
                TitleText.text = string.Empty;
            }

            // Cleared on every Show, so switching tabs also drops a leftover connecting overlay.
            ConnectingBackground.gameObject.SetActive(false);

            // Currencies for the top bar: the Gems tab shows only Gem, and every other listed tab
            // shows Gem plus its own currency. A tab missing from the switch gets an empty bar.
            System.Collections.Generic.List<Price> immutableShowPrice = new System.Collections.Generic.List<Price>();
            switch (_shopType)
            {
                case CurrencyShop.Gems:
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.Gem, Type = PriceType.Currencies});
                    break;
                case CurrencyShop.BasicKeys:
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.Gem, Type = PriceType.Currencies });
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.BasicKey, Type = PriceType.Currencies });
                    break;
                case CurrencyShop.GoldenKeys:
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.Gem, Type = PriceType.Currencies });
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.GoldenKey, Type = PriceType.Currencies });
                    break;
                case CurrencyShop.Gold:
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.Gem, Type = PriceType.Currencies });
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.Gold, Type = PriceType.Currencies });
                    break;
                case CurrencyShop.HeroStone:
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.Gem, Type = PriceType.Currencies });
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.HeroStone, Type = PriceType.Currencies });
                    break;
                case CurrencyShop.Prestige:
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.Gem, Type = PriceType.Currencies });
                    immutableShowPrice.Add(new Price { Id = (int)GameCurrency.Prestige, Type = PriceType.Currencies });
                    break;
            }

            ShowCurrenciesFromPrice(immutableShowPrice, TextAnchor.UpperCenter);

            // Filtering happens before the refill so the refilled cells draw the new tab's offers.
            FilterData();
            _scrollPanel.RefillCells();

            _updateOnFilter = false;
            // Only the button whose OffersShop equals the shown tab is switched on; all others are
            // switched off.
            foreach (CurrencyShopFilterButtonBehaviour element in FilterElement.Buttons)
            {
                if (element.OffersShop == _shopType)
                {
                    element.IsOn = true;
                }
                else
                {
                    element.IsOn = false;
                }

                element.RefreshSelected();
            }
            _updateOnFilter = true;
        }

        private void OnBuyOfferClicked(CurrencyShopItemBehaviour.OnBuyOfferClickedEvent evt)
        {
            // Affordability is checked by the item cell before it raises this event; here the
            // offer id is only wrapped in a command.
            AddCommand(new GiveOfferRewardsCommandInputData
            {
                OfferDefId = evt.OfferId
            });
        }

        public override void OpenWithUnknownProperties(UnknownPopupProperties properties)
        {
            base.OpenWithUnknownProperties(properties);

            // An already active shop ignores the link and stays on its current tab.
            if (!IsActive)
            {
                // Defaults to Gems. The first "tab" property overrides it (for example "tab:Gold"
                // selects Gold), while an empty value keeps Gems.
                CurrencyShop currencyShop = CurrencyShop.Gems;
                foreach (UnknownPopupProperty property in properties.Properties)
                {
                    if (property.Name == "tab")
                    {
                        string propertyValue = property.Value;
                        if (propertyValue != string.Empty)
                        {
                            currencyShop = propertyValue.ToEnum<CurrencyShop>();
                        }
                        break;
                    }
                }

                ActivateView(new OpenProperties { Shop = currencyShop });
            }
        }

        #region PopupBehaviour

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            // On first activation the panel is built to show 6 items per page and is filled with
            // the offers that exist at that moment.
            if (_scrollPanel == null)
            {
                _scrollPanel = new ScrollPanel<OfferDefData>(true, true);
                _scrollPanel.ScrollView = ScrollView;
                _scrollPanel.MaxOnPage = 6;

                _scrollPanel.SetCustomData(GameContext.OffersModelReadOnly.GetOffers());
            }

            // Null properties open the Gems tab.
            Show(properties?.Shop ?? CurrencyShop.Gems);

            // Show has already filtered and refilled the data before the panel is told its parent
            // activated.
            _scrollPanel.OnActivateParent();
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();

            _scrollPanel.OnActivateParentCompleted();
        }

        protected override void OnDeactivateCompleted()
        {
            base.OnDeactivateCompleted();

            // The panel is null if the popup deactivates without ever having been activated.
            if (_scrollPanel == null)
            {
                return;
            }
            _scrollPanel.OnDeactivateParent();
        }

        private void FilterData()
        {
            System.Collections.Generic.List<OfferDefData> data = _scrollPanel.GetAllData();
            System.Collections.Generic.List<OfferDefData> filteredData = _scrollPanel.GetFilteredData();
            // The filtered list is cleared and refilled in place, so the panel keeps the same list
            // instance.
            filteredData.Clear();

            foreach (OfferDefData item in data)
            {
                // Matching compares the enum name with the offer's shop string using ordinary
                // string equality, which is case-sensitive.
                if (_shopType.ToString() == item.shop)
                {
                    filteredData.Add(item);
                }
            }
        }

        #endregion PopupBehaviour

        /// <summary>
        /// Method that will trigger after all filter change at once
        /// </summary>
        private void OnFilterItems(FilterButtonElement filterButtonElement, bool isOn)
        {
            if (!IsActive)
            {
                return;
            }

            if (!_updateOnFilter)
            {
                return;
            }

            // Only a button switching on changes the tab; switch-off events are ignored.
            if (isOn)
            {
                CurrencyShop offerShop = (filterButtonElement as CurrencyShopFilterButtonBehaviour).OffersShop;
                Show(offerShop);
            }
        }

        private void OnPurchaseStartedHandler(PurchaseStartedEvent evt)
        {
            // The overlay stays visible from purchase start until a failed or verified event
            // arrives.
            ConnectingBackground.gameObject.SetActive(true);
        }

        private void OnPurchaseFailedHandler(PurchaseFailedEvent evt)
        {
            ConnectingBackground.gameObject.SetActive(false);
        }

        private void OnPurchaseVerifiedHandler(PurchaseVerifiedEvent evt)
        {
            ConnectingBackground.gameObject.SetActive(false);
        }
    }
}
