/*
 * A drop slot holding an optional content object, with a locked or unlocked state. CanFill refuses
 * when locked, or when filled and swapping is not allowed.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class Slot : Behaviour
    {
        public SlotState State;
        public bool ShowLockIcon;

        /// <summary>
        /// Unity's own rectTransform as this object's RectTransform, or null when it has none.
        /// </summary>
        public RectTransform rectTransform => transform as RectTransform;

        public bool IsEmpty => Content == null;
        
        public object Content { get; protected set; }

        /// <summary>
        /// Always true here; Slots.OnDrop only picks a slot as the fallback empty slot when this is
        /// true.
        /// </summary>
        public virtual bool IsEnabled
        {
            get { return true; }
        }

        public virtual bool CanFill(object content, bool canSwap = false)
        {
            if (State == SlotState.Locked)
            {
                return false;
            }
            
            if (!IsEmpty && !canSwap)
            {
                return false;
            }

            return true;
        }
        
        public virtual void Empty()
        {
            Content = null;
        }
        
        /// <summary>
        /// The base version ignores reason and text and only records the state and the lock icon
        /// flag.
        /// </summary>
        public virtual void Lock(string reason, bool showLockIcon, string text)
        {
            State = SlotState.Locked;
            ShowLockIcon = showLockIcon;
        }
        
        /// <summary>
        /// Unlocking always clears the lock icon flag.
        /// </summary>
        public virtual void Unlock()
        {
            State = SlotState.Unlocked;
            ShowLockIcon = false;
        }
        
        public bool IsLocked => State == SlotState.Locked;

        public virtual Vector3 GetContentLocalPosition()
        {
            return Vector3.zero;
        }
    }
}
