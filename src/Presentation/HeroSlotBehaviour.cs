/*
 * A slot that holds one hero, drawn through a pooled HeroIcon that is taken from the pool on first
 * use and returned on Empty. When a start position is given, the icon appears there and tweens to
 * the slot's center. While it moves it is drawn on top through a temporary Canvas, which is
 * removed when the move ends.
 */
using DG.Tweening;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HeroSlotBehaviour : Slot
    {
        protected HeroIcon HeroIcon;

        private Tweener _tweener1;
        private Tweener _tweener2;

        public Transform Container;

        public virtual void AddHeroData(IHeroDataReadOnly heroData, Popup popupId, Vector3? startPosition = null)
        {
            // Content holds the hero, GetHeroData casts it back, and HasHeroData compares instance
            // ids.
            Content = heroData;

            if(HeroIcon == null)
            {
                // The icon is reused across calls, so refilling a slot does not take a second icon
                // from the pool.
                HeroIcon = Context.Pools.Acquire<HeroIcon>(Container != null ? Container : transform);
            }

            HeroIcon.SetHeroData(heroData, popupId, false, false, State == SlotState.Locked);
            // The Squad type makes altar clicks on this icon remove the hero.
            HeroIcon.Type = HeroIconType.Squad;
            HeroIcon.Draggable = true;
            if(startPosition != null)
            {
                HeroIcon.transform.localPosition = startPosition.Value;
                // overrideSorting with order 1000 draws the flying icon above the other UI.
                var canvas = HeroIcon.gameObject.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingOrder = 1000;
                // Both axes reach 0 in 0.1 seconds. Only the Y tween has the completion callback,
                // so the Canvas is removed once.
                _tweener1 = HeroIcon.transform.DOLocalMoveX(0, 0.1f).SetEase(Ease.InExpo);
                _tweener2 = HeroIcon.transform.DOLocalMoveY(0, 0.1f).SetEase(Ease.InExpo).OnComplete(OnFlyingCompleted);
            }
            
        }

        private void OnFlyingCompleted()
        {
            Destroy(HeroIcon.gameObject.GetComponent<Canvas>());
            _tweener1 = null;
            _tweener2 = null;
        }

        public override void Empty()
        {
            base.Empty();
            if (HeroIcon != null)
            {
                Context.Pools.Return(HeroIcon);
                HeroIcon = null;
            }
        }

        public bool HasHeroData(IHeroDataReadOnly heroData)
        {
            if(Content == null)
            {
                return false;
            }
            // Matches by instance id, not by reference.
            return heroData.InstId == GetHeroData().InstId;
        }

        public IHeroDataReadOnly GetHeroData()
        {
            return Content as IHeroDataReadOnly;
        }

        public override Vector3 GetContentLocalPosition()
        {
            return HeroIcon.transform.localPosition;
        }
    }
}
