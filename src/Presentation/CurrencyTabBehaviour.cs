/*
 * Keeps the storage tab's currency list in step with the player's currencies, with one pooled
 * CurrencySlot for each in-storage currency that has a positive amount, keyed by its CurrencyData.
 * The slots are first built when the game context is ready. After that, currency-change events
 * add, refresh or remove them. A click on a currency icon opens the currency detail popup, but
 * only while the parent is active and only for icons that are not inside another popup.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class CurrencyTabBehaviour : TabBehaviour
    {
        public Transform Container;

        /// <summary>
        /// CreateIcons creates this in OnGameContextReady, and the change handler looks slots up
        /// here. Dictionary.Add rejects a second slot for the same currency.
        /// </summary>
        private Dictionary<CurrencyData, CurrencySlot> _currencyIcons;
        private bool _eventsRegistered;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            CreateIcons();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorGame.Register<CurrencyModel.OnCurrencyChangedEvent>(OnCurrencyChanged,
                HandlerPriority.Low);
            EventAggregator.Register<CurrencyIcon.OnClickedEvent>(OnCurrencyIconClicked, HandlerPriority.Low);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<CurrencyModel.OnCurrencyChangedEvent>(OnCurrencyChanged);
            EventAggregator.Unregister<CurrencyIcon.OnClickedEvent>(OnCurrencyIconClicked);
        }

        private void CreateIcons()
        {
            _currencyIcons = new Dictionary<CurrencyData, CurrencySlot>();
            // Currencies outside storage or at zero get no slot. For example, an in-storage
            // currency at 0 is skipped until a change event raises it above zero.
            foreach (var currencyData in GameContext.CurrencyModelReadOnly.PlayerCurrencies)
            {
                if (!currencyData.Def.in_storage)
                {
                    continue;
                }

                if (currencyData.GetAmount() > 0)
                {
                    AddCurrencyIcon(currencyData);
                }
            }
        }

        private void AddCurrencyIcon(CurrencyData currencyData)
        {
            var pool = PresentationContext.Pools;
            var icon = pool.Acquire<CurrencySlot>(Container);
            // Popup.None marks the icon as not inside a popup, which lets OnCurrencyIconClicked
            // open the detail view for it.
            icon.SetCurrencyData(currencyData, Popup.None);

            // OnCurrencyChanged checks ContainsKey before it calls this, because Add throws on a
            // key that is already present.
            _currencyIcons.Add(currencyData, icon);
        }

        private void RemoveCurrencyIcon(CurrencyData currencyData)
        {
            var icon = _currencyIcons[currencyData];
            PresentationContext.Pools.Return(icon);
            _currencyIcons.Remove(currencyData);
        }

        private void OnCurrencyChanged(CurrencyModel.OnCurrencyChangedEvent evt)
        {
            if (!evt.CurrencyData.Def.in_storage)
            {
                return;
            }

            // At zero or below, the slot is removed if one exists. A positive amount refreshes an
            // existing slot or adds a new one, so a currency that dropped to zero shows again once
            // it is regained.
            if (evt.CurrencyData.Session.Amount <= 0)
            {
                if (_currencyIcons.ContainsKey(evt.CurrencyData))
                {
                    RemoveCurrencyIcon(evt.CurrencyData);
                }
            }
            else
            {
                if (_currencyIcons.ContainsKey(evt.CurrencyData))
                {
                    var icon = _currencyIcons[evt.CurrencyData];
                    icon.RefreshAmount();
                }
                else
                {
                    AddCurrencyIcon(evt.CurrencyData);
                }
            }
        }

        private void OnCurrencyIconClicked(CurrencyIcon.OnClickedEvent evt)
        {
            if (!_parent.IsActive)
            {
                return;
            }
            
            // Icons shown inside a popup have a ParentPopup other than None and are ignored here.
            // The detail popup opens with ReadOnly false.
            if (evt.CurrencyIcon.ParentPopup == Popup.None)
            {
                Context.PopupModel.OpenPopup(Popup.CurrencyDetail,
                    new CurrencyDetailBehaviour.OpenProperties
                    {
                        CurrencyData = evt.CurrencyData,
                        ReadOnly = false
                    });
            }
        }
    }
}
