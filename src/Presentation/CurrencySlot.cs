/*
 * Shows a pooled currency icon with its formatted amount and passes clicks on as a CurrencyIcon
 * click event. The inner CurrencyIcon is acquired into Container on the first SetCurrencyData call
 * and reused after that. ReturnToPool gives back the icon before the slot and clears the
 * reference, so the next use acquires a new icon.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;
using Utils;

namespace DalleMex.Presentation
{
    public class CurrencySlot : Behaviour, IRewardIcon
    {
        private CurrencyIcon _currencyIcon;
        private CurrencyData _currencyData;
        
        public Transform Container;
        public TextMeshProUGUI Amount;

        public void ReturnToPool()
        {
            PresentationContext.Pools.Return(_currencyIcon);
            _currencyIcon = null;
            PresentationContext.Pools.Return(this);
        }

        public void SetCurrencyData(CurrencyData currencyData, Popup popup)
        {
            if (_currencyIcon == null)
            {
                var pool = PresentationContext.Pools;
                _currencyIcon = pool.Acquire<CurrencyIcon>(Container);
            }

            _currencyIcon.SetCurrencyData(currencyData, popup);
            _currencyData = currencyData;
            RefreshAmount();
        }

        public void RefreshAmount()
        {
            // Empty currency data shows no text instead of a zero amount.
            Amount.text = _currencyData.IsEmpty() ? string.Empty : NumberFormatter.ToFormattedAmountString(_currencyData.Session.Amount);
        }

        public void OnClicked()
        {
            // Raises the icon's event type, so listeners such as CurrencyTabBehaviour treat a slot
            // click as an icon click.
            EventAggregator.Trigger(new CurrencyIcon.OnClickedEvent
            {
                CurrencyData = _currencyIcon.GetCurrencyData(),
                CurrencyIcon = _currencyIcon
            });
        }

        GameObject IRewardIcon.gameObject => gameObject;
    }
}
