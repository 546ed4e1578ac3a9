/*
 * Runs the item upgrade popup. On open it looks up the item's next upgrade and its price, then
 * shows the current item and a newly created item of the next definition side by side with their
 * stats, along with the price. Clicking upgrade checks the stored price with the price model. If
 * that check passes, it queues a hero upgrade command when a hero was given or a plain item
 * upgrade otherwise, then closes the item detail popup and this one. If the check fails, it opens
 * the info popup instead.
 */
using DalleMex.Game;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class ItemUpgradeBehaviour : PopupBehaviour<ItemUpgradeBehaviour.OpenProperties>
    {
        #region Scene properties

        public ItemIcon Item1Icon;
        public ItemIcon Item2Icon;
        public TextMeshProUGUI Title1Text;
        public TextMeshProUGUI Title2Text;
        public PriceListWidget Price;
        public WeaponStatsBehaviour Stats1;
        public WeaponStatsBehaviour Stats2;

        #endregion

        private IItemDataReadOnly _itemData;
        private IHeroDataReadOnly _heroData;
        private ItemDefData _nextItemData;
        private List<Price> _upgradePrice;

        #region Public methods
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.ItemUpgrade;
        }
        #endregion

        #region Protected methods
        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            _itemData = properties.ItemData;
            _heroData = properties.HeroData;
            _nextItemData = GameContext.ItemModelReadOnly.GetNextUpgrade(_itemData.def_id);
            // The price is looked up from the current and next definition ids, so _nextItemData
            // must be non-null here. The same list feeds the currency display, the price widget
            // and the check on click.
            _upgradePrice = GameContext.ItemModelReadOnly.GetUpgradePrice(_itemData.def_id, _nextItemData.def_id);

            Title1Text.text = _itemData.GetName();
            Item1Icon.SetItemData(_itemData, PopupId);
            Stats1.Draw(_itemData.Stats);

            Title2Text.text = _nextItemData.name;
            IItemDataReadOnly nextItem = GameContext.ItemModelReadOnly.CreateNewItemData(_nextItemData.def_id, 1);
            Item2Icon.SetItemData(nextItem, PopupId);
            Stats2.Draw(nextItem.Stats);

            ShowCurrenciesFromPrice(_upgradePrice);

            Price.DrawPrice(_upgradePrice);
        }

        #endregion

        #region Buttons
        public void OnUpgradeClicked()
        {
            if (GameContext.PriceModelReadOnly.CheckAmount(_upgradePrice))
            {
                // HeroData is optional. A null hero means the item is upgraded on its own;
                // otherwise the upgrade is tied to that hero's instance id.
                if (_heroData != null)
                {
                    AddCommand(new Game.HeroUpgradeItemCommandInputData() { ItemDefId = _itemData.def_id, HeroInstId = _heroData.InstId });
                }
                else
                {
                    AddCommand(new Game.UpgradeItemCommandInputData() { ItemDefId = _itemData.def_id });
                }
                Context.PopupModel.ClosePopup(Popup.ItemDetail);
                DeactivateView(true);
            }
            else
            {
                Context.PopupModel.OpenPopup<InfoPopupBehaviour.OpenProperties>(Popup.InfoPopup, null);
            }
        }
        #endregion

        #region Nested classes
        public class OpenProperties : PopupProperties
        {
            public IItemDataReadOnly ItemData;
            public IHeroDataReadOnly HeroData;
        }
        #endregion
    }
}
