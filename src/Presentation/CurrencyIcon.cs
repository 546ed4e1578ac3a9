/*
 * Shows a currency sprite that loads asynchronously and reports clicks. SetSprite records the
 * wanted sprite id, subscribes to sprite-ready events and asks the asset model for the sprite; the
 * handler installs the first matching sprite and then unsubscribes. SetCurrencyData wraps
 * SetSprite and also stores the currency data and owning popup, and OnClicked forwards the data in
 * its event.
 */
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.Pooler;

namespace DalleMex.Presentation
{
    public class CurrencyIcon : Behaviour, IPoolState
    {
        public Image Icon = default;
        public Popup ParentPopup { get; private set; }
        private string _spriteId;
        private CurrencyData _currencyData;

        private void OnSpriteReady(OnSpriteReadyEvent evt)
        {
            // Sprite-ready events are shared by every requester, so events for other ids are
            // ignored and the subscription stays open until this icon's sprite arrives.
            if (evt.Id == _spriteId)
            {
                Icon.sprite = evt.Sprite;
                EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
            }
        }

        public void SetCurrencyData(CurrencyData currencyData, Popup parentPopup)
        {
            _currencyData = currencyData;
            ParentPopup = parentPopup;
            SetSprite(currencyData.Def.sprite);
        }

        public void SetSprite(string spriteId)
        {
            _spriteId = spriteId;
            // Subscribing before the request means a sprite that is reported during RequestSprite
            // itself is not missed.
            EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady);
            AssetModel.RequestSprite(_spriteId);
        }

        public CurrencyData GetCurrencyData()
        {
            return _currencyData;
        }

        public void OnClicked()
        {
            EventAggregator.Trigger(new OnClickedEvent()
            {
                CurrencyData = _currencyData,
                CurrencyIcon = this
            });
        }

        public struct OnClickedEvent : IEvent
        {
            public CurrencyData CurrencyData;
            public CurrencyIcon CurrencyIcon;
        }

        #region IPoolState

        public void OnAcquiredPooler()
        {
        }

        public void OnReturnedPooler()
        {
        }

        #endregion
    }
}
