/*
 * Runs the item sell popup. On open it shows the item, caps the amount field at the owned amount,
 * starts the field there, then draws the sell rewards for that amount. Edits to the field rescale
 * the drawn rewards through RewardsList.SetAmount. Selling queues a sell command with the item's
 * definition id and the entered amount, then closes the popup.
 */
using DalleMex.Common;
using DalleMex.Game;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class ItemSellBehaviour : PopupBehaviour<ItemSellBehaviour.OpenProperties>
    {
        #region Scene properties
        public RewardListBehaviour RewardsList;
        public ItemIcon ItemIcon;
        public InputFieldElement AmountInputField;
        public TextMeshProUGUI TitleText;
        #endregion
        private IItemDataReadOnly _itemData;
        #region Public methods
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.ItemSell;
        }
        #endregion

        #region Protected methods
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            AmountInputField.ValueChangedDelegateEvent += OnValueChanged;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            AmountInputField.ValueChangedDelegateEvent -= OnValueChanged;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _itemData = properties.ItemData;
            ItemIcon.SetItemData(_itemData, PopupId);
            TitleText.text = _itemData.GetName();
            // The field's maximum is set before its value, and both are the owned amount. With 12
            // owned, the field starts at 12 and is capped at 12.
            AmountInputField.SetMaxValue(_itemData.GetAmount());
            AmountInputField.SetLongValue(_itemData.GetAmount());
            ShowCurrenciesFromRewards(_itemData.GetSellRewards(GameContext.RewardsModelReadOnly));
            DrawRewards();
        }

        private void OnValueChanged()
        {
            long amount = AmountInputField.GetLongValue();
            RewardsList.SetAmount(amount);
        }

        private void DrawRewards()
        {
            // Rewards are drawn for the field's current amount, which at open is the owned amount
            // set just before.
            long amount = AmountInputField.GetLongValue();
            List<Reward> Rewards = _itemData.GetSellRewards(GameContext.RewardsModelReadOnly);
            RewardsList.Draw(Rewards, amount);
        }

        public void OnSellClicked()
        {
            // The amount is read from the field at click time, so the command sells whatever the
            // latest edit entered.
            long amount = AmountInputField.GetLongValue();
            AddCommand(new SellItemCommandInputData()
            {
                ItemDefId = _itemData.def_id,
                Amount = amount
            });
            DeactivateView(true);
        }
        #endregion
        #region Nested classes
        public class OpenProperties : PopupProperties
        {
            public IItemDataReadOnly ItemData;
        }
        #endregion
    }
}
