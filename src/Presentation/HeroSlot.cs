/*
 * Wraps a pooled HeroIcon with an amount label. The icon is acquired into Container on first use
 * and reused. ReturnToPool gives back the icon before the slot, and a click is raised as a
 * HeroIcon click event.
 */
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HeroSlot : Behaviour, IRewardIcon
    {
        private HeroIcon _heroIcon;
        
        public Transform Container;
        public TextMeshProUGUI Amount;

        public void ReturnToPool()
        {
            PresentationContext.Pools.Return(_heroIcon);
            _heroIcon = null;
            PresentationContext.Pools.Return(this);
        }

        public void SetHeroData(IHeroDataReadOnly heroData, long amount, Popup popup)
        {
            if (_heroIcon == null)
            {
                var pool = PresentationContext.Pools;
                _heroIcon = pool.Acquire<HeroIcon>(Container);
            }

            _heroIcon.SetHeroData(heroData, popup, false, false, false);

            // The icon is set even when the data is missing, but the label stays blank unless
            // there is a hero id. Otherwise an amount of 3 shows as "3x".
            if (heroData == null || heroData.DefId == string.Empty || heroData.DefId == null)
            {
                Amount.text = string.Empty;
            }
            else
            {
                Amount.text = amount + "x";
            }
        }

        public void OnClicked()
        {
            EventAggregator.Trigger(new HeroIcon.OnClickedEvent
            {
                HeroData = _heroIcon.HeroData,
                HeroIcon = _heroIcon
            });
        }

        GameObject IRewardIcon.gameObject => gameObject;
    }
}
