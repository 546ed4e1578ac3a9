/*
 * Adds slot bookkeeping for the altar on top of the shared drag handling in HeroSlots. A used-slot
 * counter and an emptiness flag sit beside each slot's own IsEmpty state. AddHeroToSlot,
 * RemoveHeroFromSlot and Empty update them, while GetNumberOfFreeSlots and IsEmpty read them back.
 */
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class AltarSlotsBehaviour : HeroSlots
    {
        /// <summary>
        /// Changed only by AddHeroToSlot, RemoveHeroFromSlot and Empty.
        /// </summary>
        private int _numberOfUsedSlots;
        private bool _empty;

        #region Properties
        public bool IsEmpty => _empty;

        #endregion

        #region SlotsLogic
        /// <summary>
        /// Returns the first empty slot in list order, or null when every slot holds a hero.
        /// </summary>
        private HeroSlotBehaviour GetFreeSlot()
        {
            foreach (HeroSlotBehaviour heroSlot in SlotsList)
            {
                if (heroSlot.IsEmpty)
                {
                    return heroSlot;
                }
            }
            return null;
        }

        public bool AddHeroToSlot(IHeroDataReadOnly heroData, HeroSlotBehaviour slot = null, Vector3? startPosition = null)
        {
            if (slot == null)
            {
                slot = GetFreeSlot();
            }
            // A null slot here means no slot was given and none is free, so nothing is added and
            // false is returned.
            if (slot != null)
            {
                // The slots object is switched on whenever a hero is added.
                gameObject.SetActive(true);
                _empty = false;
                slot.AddHeroData(heroData, Popup.None, startPosition);
                _numberOfUsedSlots++;
                return true;
            }
            
            return false;
        }

        public bool RemoveHeroFromSlot(IHeroDataReadOnly heroData)
        {
            HeroSlotBehaviour slot = GetSlotByHero(heroData);
            if (slot != null)
            {
                _numberOfUsedSlots--;
                // Becomes empty once the counter reaches zero or below.
                if (_numberOfUsedSlots <= 0)
                {
                    _empty = true;
                }
                slot.Empty();
                return true;
            }
            return false;
        }

        /// <summary>
        /// For example, 5 slots with 2 used gives 3.
        /// </summary>
        public int GetNumberOfFreeSlots() => SlotsList.Length - _numberOfUsedSlots;

        public void Empty()
        {
            _numberOfUsedSlots = 0;
            foreach (HeroSlotBehaviour heroSlot in SlotsList)
            {
                if (!heroSlot.IsEmpty)
                {
                    heroSlot.Empty();
                }
            }
            _empty = true;
        }

        /// <summary>
        /// Returns the heroes in slot order and skips empty slots.
        /// </summary>
        public List<IHeroDataReadOnly> SelectedHeroes()
        {
            var heroDatas = new List<IHeroDataReadOnly>();
            foreach (HeroSlotBehaviour heroSlot in SlotsList)
            {
                if (!heroSlot.IsEmpty)
                {
                    heroDatas.Add(heroSlot.GetHeroData());
                }
            }
            return heroDatas;
        }
        #endregion
    }
}
