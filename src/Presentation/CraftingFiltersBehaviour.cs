/*
 * Keeps the item type chosen in the crafting filter bar and passes each change on to the crafting
 * tab. Toggle events from ItemFilterElement are handled only while the parent behaviour is active.
 * Switching a button on stores that button's item type, and switching it off stores None. Either
 * way, the tab's item preview is hidden and an OnFilterAppliedEvent carrying the on/off flag is
 * raised. SetParent must run before any toggle, because the parent's IsActive is read on every
 * toggle and nothing is raised while the tab reference is null.
 */
namespace DalleMex.Presentation
{
    using DalleMex.Common;
    using DalleMex.Game;

    public class CraftingFiltersBehaviour : Behaviour
    {
        private DalleMex.Game.ItemType _filterType;
        private Behaviour _parentBehaviour;
        private ItemCraftTabBehaviour _parentTab;
        public FilterElement ItemFilterElement;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // UnregisterEvents removes an equal delegate built from the same method, so the two
            // methods must stay in step or the handler stays attached.
            this.ItemFilterElement.OnFilterEvent += new FilterElement.OnFilterDelegate(this.OnFilterByItemFilterElement);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            this.ItemFilterElement.OnFilterEvent -= new FilterElement.OnFilterDelegate(this.OnFilterByItemFilterElement);
        }

        private void OnFilterByItemFilterElement(FilterButtonElement filterButtonElement, bool isOn)
        {
            // Toggles that arrive while the blacksmith parent is inactive are dropped, and the
            // stored type keeps its previous value.
            if (this._parentBehaviour.IsActive)
            {
                if (!isOn)
                {
                    this.SetFilter(DalleMex.Game.ItemType.None, isOn);
                }
                else
                {
                    ItemsFilterButtonBehaviour behaviour = filterButtonElement as ItemsFilterButtonBehaviour;
                    this.SetFilter(behaviour.ItemType, isOn);
                }
            }
        }

        public void ResetFilter(DalleMex.Game.ItemType itemType)
        {
            // This raises the event with isOn true before the buttons change, so the tab refills
            // with items of exactly itemType. Afterwards, every button whose type matches is on,
            // all the others are off, and each one redraws its selected look.
            this.SetFilter(itemType, true);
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
                behaviour.RefreshSelected();
            }
        }

        public void SetFilter(DalleMex.Game.ItemType itemType, bool isOn)
        {
            this._filterType = itemType;
            this.ApplySelectedFilters(isOn);
        }

        private void ApplySelectedFilters(bool isOn)
        {
            // _parentTab is set only by SetParent; before that, SetFilter stores the type but
            // nothing is hidden or announced.
            if (this._parentTab != null)
            {
                this._parentTab.HideItemPreview();
                // The tab rebuilds its list only when isOn is true, so switching a filter off
                // hides the preview but leaves the shown items as they were.
                EventAggregator.Trigger<OnFilterAppliedEvent>(new OnFilterAppliedEvent { isOn = isOn });
            }
        }

        public void SetParent(Behaviour parent, ItemCraftTabBehaviour iconsHolder)
        {
            this._parentBehaviour = parent;
            this._parentTab = iconsHolder;
        }

        public DalleMex.Game.ItemType FilterType =>
            this._filterType;

        public struct OnFilterAppliedEvent : IEvent
        {
            public bool isOn;
        }
    }
}
