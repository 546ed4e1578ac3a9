/*
 * Turns the end of an icon drag into slot changes and raises them as events, so the owner decides
 * what filling or freeing means. OnDrop classifies the drop as fill, swap or none. A fill or swap
 * becomes FreeSlot and FillSlot events in a fixed order, and a slot icon dropped outside the panel
 * is freed. Each event is raised only when a handler is subscribed.
 */
using DalleMex.Game;
using UnityEngine.EventSystems;
using UnityEngine;


namespace DalleMex.Presentation
{
    public class HeroSlots : Slots
    {
        public delegate void OnFreeSlotDelegate(IHeroDataReadOnly heroData);
        public delegate void OnFillSlotDelegate(IHeroDataReadOnly heroData, HeroSlotBehaviour slot, Vector3? position);
        public delegate void OnChangeDelegate();

        public event OnFreeSlotDelegate FreeSlotEvent;
        public event OnFillSlotDelegate FillSlotEvent;
        public event OnChangeDelegate OnChangeEvent;

        protected HeroSlotBehaviour GetSlotByHero(IHeroDataReadOnly heroData)
        {
            foreach (HeroSlotBehaviour heroSlot in SlotsList)
            {
                if (heroSlot.HasHeroData(heroData))
                {
                    return heroSlot;
                }
            }
            return null;
        }

        public void OnOnEndDragHandler(HeroIcon heroIcon, IHeroDataReadOnly heroData, PointerEventData evtEventData)
        {
            // The drop result carries the target slot and whatever content was already in it.
            var dropResult = OnDrop(heroIcon, true, evtEventData);
            Vector2 localPoint;
            // Puts the pointer in this panel's local space, used below to test whether the drop
            // left the panel.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, evtEventData.position, evtEventData.pressEventCamera, out localPoint);
            if (dropResult.Result != DropType.None)
            {
                Vector2 localPointS;
                // Puts the pointer in the target slot's local space, passed as the fly-in start so
                // the icon moves from the drop point.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(dropResult.Slot.transform as RectTransform, evtEventData.position, evtEventData.pressEventCamera, out localPointS);
                if (dropResult.Result == DropType.Fill)
                {
                    // A slot icon moved to an empty slot is freed from its old slot first, so the
                    // hero never sits in two slots.
                    if (heroIcon.Type == HeroIconType.Squad)
                    {
                        FreeSlot(heroData);
                    }
                    FillSlot(heroData, dropResult.Slot as HeroSlotBehaviour, localPointS);
                    OnChange();
                }
                if (dropResult.Result == DropType.Swap)
                {
                    HeroSlotBehaviour heroSlot = null;
                    Vector3 localOffset = Vector3.zero;
                    // For a slot-to-slot swap, the old slot and its offset to the target are kept
                    // before freeing. The displaced hero then flies from the target's position
                    // into the old slot: a target at x 200 and an old slot at x 50 give a start of
                    // x 150 in the old slot's space.
                    if (heroIcon.Type == HeroIconType.Squad)
                    {
                        heroSlot = GetSlotByHero(heroData);
                        localOffset = dropResult.Slot.transform.localPosition - heroSlot.transform.localPosition;
                        FreeSlot(heroData);
                    }
                    // A hero dragged in from the list pushes out the target slot's hero, which is
                    // freed and not placed elsewhere.
                    FreeSlot(dropResult.Content as IHeroDataReadOnly);
                    FillSlot(heroData, dropResult.Slot as HeroSlotBehaviour, localPointS);
                    if (heroIcon.Type == HeroIconType.Squad)
                    {
                        FillSlot(dropResult.Content as IHeroDataReadOnly, heroSlot, localOffset);
                    }
                    OnChange();
                }
            }
            else
            {
                // A slot icon dropped outside the panel is freed, while a list icon dropped there
                // changes nothing.
                if (heroIcon.Type == HeroIconType.Squad && !FightUtils.RectangleContainsScreenPoint(transform as RectTransform, localPoint))
                {
                    FreeSlot(heroData);
                    OnChange();
                }
            }
        }

        private void OnChange()
        {
            if (OnChangeEvent != null)
            {
                OnChangeEvent();
            }
        }

        private void FillSlot(IHeroDataReadOnly heroData, HeroSlotBehaviour slot, Vector3? position = null)
        {
            if (FillSlotEvent != null)
            {
                FillSlotEvent(heroData, slot, position);
            }
        }

        private void FreeSlot(IHeroDataReadOnly heroData)
        {
            if (FreeSlotEvent != null)
            {
                FreeSlotEvent(heroData);
            }
        }
    }
}
