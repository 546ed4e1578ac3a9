/*
 * Keeps the item type chosen for the disassemble list and raises an OnFilterAppliedEvent whenever
 * it changes; the disassemble tab answers that event by filtering and sorting again. Toggle events
 * are handled only while the parent given to SetParent is active. Switching a button on stores its
 * item type, and switching it off stores None, which the tab reads as no type restriction. When
 * the game context is ready, the buttons are cleared and None is stored and announced.
 */
namespace DalleMex.Presentation
{
    using DalleMex.Common;
    using DalleMex.Game;

    public class DissasembleFiltersBehaviour : Behaviour
    {
        private DalleMex.Game.ItemType _filterType;
        private Behaviour _parentBehaviour;
        public FilterElement ItemFilterElement;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // Starts each session with no type selected, so the tab's first filter pass accepts
            // every owned item.
            this.ResetFilter();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            this.ItemFilterElement.OnFilterEvent += new FilterElement.OnFilterDelegate(this.OnFilterByItemFilterElement);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            this.ItemFilterElement.OnFilterEvent -= new FilterElement.OnFilterDelegate(this.OnFilterByItemFilterElement);
        }

        public void ResetFilter()
        {
            // The buttons are cleared first so that their look matches the None value stored next.
            this.ItemFilterElement.ResetFilter();
            this._filterType = DalleMex.Game.ItemType.None;
            this.ApplySelectedFilters();
        }

        /// <summary>
        /// This only switches the matching button on and every other button off. Unlike the
        /// parameterless overload, it neither stores the type nor raises the event, so the tab's
        /// list is not rebuilt.
        /// </summary>
        public void ResetFilter(DalleMex.Game.ItemType itemType)
        {
            foreach (ItemsFilterButtonBehaviour behaviour in this.ItemFilterElement.Buttons)
            {
                if (behaviour.ItemType == itemType)
                {
                    behaviour.IsOn = true;
                }
                else
                {
                    behaviour.IsOn = false;
                }
            }
        }

        public void SetFilter(DalleMex.Game.ItemType itemType)
        {
            this._filterType = itemType;
            this.ApplySelectedFilters();
        }

        private void OnFilterByItemFilterElement(FilterButtonElement filterButtonElement, bool isOn)
        {
            // The parent must have been set through SetParent before the first toggle, since its
            // IsActive is read here.
            if (this._parentBehaviour.IsActive)
            {
                if (!isOn)
                {
                    this._filterType = DalleMex.Game.ItemType.None;
                }
                else
                {
                    ItemsFilterButtonBehaviour behaviour = filterButtonElement as ItemsFilterButtonBehaviour;
                    this._filterType = behaviour.ItemType;
                }
                // Runs for both on and off toggles, so the list is rebuilt after every change,
                // including when a filter is cleared.
                this.ApplySelectedFilters();
            }
        }

        private void ApplySelectedFilters()
        {
            // The event carries no data; listeners learn only that the filter changed and read
            // FilterType themselves.
            EventAggregator.Trigger(typeof(OnFilterAppliedEvent));
        }

        public void SetParent(Behaviour parent)
        {
            this._parentBehaviour = parent;
        }

        public DalleMex.Game.ItemType FilterType =>
            this._filterType;

        public struct OnFilterAppliedEvent : IEvent
        {
        }
    }
}
