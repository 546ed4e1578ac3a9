/*
 * Works out where dragged content lands among a group of slots.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class Slots : MonoBehaviour
    {
        public Slot[] SlotsList;

        /// <summary>
        /// Converts the pointer into this object's local space and tests each slot with
        /// FightUtils.RectangleContainsScreenPoint. The first slot under the pointer that can take
        /// the content wins: Swap if swapping is on and it is occupied, with the old content in the
        /// result; otherwise Fill. Dropping back onto the slot that already holds the content
        /// returns None. If no slot was hit but the pointer is inside the group, it falls back to
        /// the first empty, unlocked, enabled slot.
        /// </summary>
        public DropResult OnDrop(ContentContainer container, bool canSwap, UnityEngine.EventSystems.PointerEventData eventData)
        {
            var result = new DropResult {Result = DropType.None};

            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position,
                eventData.pressEventCamera, out Vector2 localCursor);

            Slot emptySlot = null;
            foreach (var slot in SlotsList)
            {
                // Only the first slot meeting these tests is kept as the fallback.
                if (emptySlot == null && slot.IsEmpty && !slot.IsLocked && slot.IsEnabled)
                {
                    emptySlot = slot;
                }

                if (FightUtils.RectangleContainsScreenPoint(slot.transform as RectTransform, localCursor))
                {
                    var slotContent = slot.Content;

                    // Content is compared by reference, so only the same object counts as a drop
                    // onto its own slot.
                    if (container.Content != slotContent)
                    {
                        // A slot that is hit but refuses does not end the loop; a later
                        // overlapping slot may still accept.
                        if (slot.CanFill(container.Content, canSwap))
                        {
                            if (canSwap && slotContent != null)
                            {
                                result.Content = slotContent;
                                result.Result = DropType.Swap;
                            }
                            else
                            {
                                result.Result = DropType.Fill;
                            }
                            result.Slot = slot;
                            break;
                        }
                    }
                    else
                    {
                        return result;
                    }
                }
            }

            if (result.Result == DropType.None && FightUtils.RectangleContainsScreenPoint(transform as RectTransform, localCursor)
                && emptySlot != null && emptySlot.CanFill(container.Content))
            {
                result.Slot = emptySlot;
                result.Result = DropType.Fill;
            }
            
            return result;
        }
    }
}
