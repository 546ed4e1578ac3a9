/*
 * Shows a purchase popup for expanding hero or weapon storage. Activation stores the price, amount
 * and cap flag, draws the price on the button, then fills the title and descriptions for the
 * storage type. When the cap is reached, the button is hidden and the text replaced. Clicking
 * upgrade checks the price against the player's resources: on success it closes and raises
 * OnUpgradeClickedEvent, otherwise it shows a red message.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public partial class StorageUpgradeBehaviour : PopupBehaviour<StorageUpgradeBehaviour.OpenProperties>
    {
        /// <summary>
        /// Price feeds both the button display and the affordability check; Amount is inserted into
        /// the second description; MaxCapacityReached hides the button.
        /// </summary>
        public class OpenProperties : PopupProperties
        {
            public StorageType         StorageType;
            public List<Price>         Price;
            public bool                ShowDescription1;
            public long                Amount;
            public bool                MaxCapacityReached;
        }
        
        public PriceButtonElement PriceButton;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI Description1Text;
        public TextMeshProUGUI Description2Text;

        private List<Price> _price;
        private long _amount;
        private bool _maxCapacityReached;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.StorageUpgrade;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _price = properties.Price;
            _amount = properties.Amount;
            _maxCapacityReached = properties.MaxCapacityReached;
            PriceButton.PriceListBehaviour.DrawPrice(properties.Price);
            ShowCurrenciesFromPrice(_price, TextAnchor.UpperCenter, 0);
            OnDemandLocalize(properties.StorageType, properties.ShowDescription1);
        }

        /// <summary>
        /// StorageType values other than Heroes and Weapons leave all three texts empty. Example:
        /// Weapons with Amount 50 gives "Increase your weapons storage by 50".
        /// </summary>
        private void OnDemandLocalize(StorageType storageType, bool showDescription1)
        {
            string title = string.Empty;
            string description1 = string.Empty;
            string description2 = string.Empty;

            switch (storageType)
            {
                case StorageType.Heroes:
                    title = "Get more cat-room";
                    description1 = showDescription1 ? "You've hit furr-capacity!" : string.Empty;
                    description2 = "Buy space for +"+_amount+" agents and make them work for it! Never forget to remind them, what it cost you.";
                    break;
                case StorageType.Weapons:
                    title = "Storage expansion";
                    description1 = showDescription1 ? "weapons storage expansion" : string.Empty;
                    description2 = "Increase your weapons storage by "+_amount;
                    break;
            }
            
            TitleText.text = title;
            PriceButton.SetText("Increase storage");

            // Runs after the switch, so the cap message overrides both descriptions for any
            // storage type.
            if (_maxCapacityReached)
            {
                PriceButton.gameObject.SetActive(false);
                description1 = string.Empty;
                description2 = "You have reached the max buy times.";
            }
            else
            {
                PriceButton.gameObject.SetActive(true);
            }
            
            Description1Text.text = description1;
            Description2Text.text = description2;
        }

        /// <summary>
        /// The popup is deactivated before OnUpgradeClickedEvent is raised; this method itself
        /// spends nothing.
        /// </summary>
        public void OnUpgradeClicked()
        {
            if(GameContext.PriceModelReadOnly.CheckAmount(_price))
            {
                DeactivateView(true);
                EventAggregator.Trigger(typeof(OnUpgradeClickedEvent));
            }
            else
            {
                PriceButton.ShowNegativeResponse(Color.red, "Not enough resources...");
            }
        }
    }
}
