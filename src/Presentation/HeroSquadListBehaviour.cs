/*
 * Shows the heroes that can be put into a squad as a scrolling, element-filtered list and marks
 * the ones already in the squad. A show request resets the filter, rebuilds the squad set from the
 * squad's slots, and loads a power-sorted copy of the available heroes into the scroll panel.
 * FilterData then rebuilds the panel's filtered list. Each cell is drawn on demand through
 * OnUpdateCellEvent. Add and remove requests only change the squad set and redraw, so the "used"
 * flag follows them. Deactivation clears the panel and marks the view inactive, which stops filter
 * changes from refiltering.
 */
using DalleMex.Common;
using DalleMex.Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class HeroSquadListBehaviour : Behaviour
    {
        public HeroesFiltersBehaviour Filters;
        public LoopScrollRect ScrollView;
        public HeroScrollModel HeroScrollModel;

        /// <summary>
        /// Heroes currently in the squad; used only for membership checks that set each icon's
        /// "used" flag.
        /// </summary>
        private List<IHeroDataReadOnly> _squadData;
        private ScrollPanel<IHeroDataReadOnly> _scrollPanel;

        
        #region CONTEXT

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            // The squad list and the scroll panel are built here, so handlers that use them depend
            // on the game context being ready first.
            _squadData = new List<IHeroDataReadOnly>();

            _scrollPanel = new ScrollPanel<IHeroDataReadOnly>(true);
            _scrollPanel.ScrollView = ScrollView;
            _scrollPanel.MaxOnPage = 12;
        }

        #endregion


        #region EVENTS

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregator.Register<OnHeroListShowRequestedEvent>(OnHeroListShowRequested);
            EventAggregator.Register<OnActivateParentCompletedEvent>(OnActivateParentCompletedHandler);
            EventAggregator.Register<OnDeactivateParentEvent>(OnDeactivateParentHandler);
            EventAggregator.Register<OnAddHeroRequestedEvent>(OnAddHeroRequested);
            EventAggregator.Register<OnAddHeroToSquadRequestedEvent>(OnRemoveHeroRequested);

            EventAggregatorGame.Register<HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);

            Filters.FilterAppliedEvent += OnFilterApplied;
            HeroScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregator.Unregister<OnHeroListShowRequestedEvent>(OnHeroListShowRequested);
            EventAggregator.Unregister<OnActivateParentCompletedEvent>(OnActivateParentCompletedHandler);
            EventAggregator.Unregister<OnDeactivateParentEvent>(OnDeactivateParentHandler);
            EventAggregator.Unregister<OnAddHeroRequestedEvent>(OnAddHeroRequested);
            EventAggregator.Unregister<OnAddHeroToSquadRequestedEvent>(OnRemoveHeroRequested);

            EventAggregatorGame.Unregister<HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);

            Filters.FilterAppliedEvent -= OnFilterApplied;
            HeroScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }


        /// <summary>
        /// The index is resolved by the panel itself, so the cell shows the item the panel maps to
        /// that position. The hero is marked used when it is in the squad set, and every cell is
        /// made draggable as a squad-list icon.
        /// </summary>
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            HeroIcon hero = cell.GetComponent<HeroIcon>();

            IHeroDataReadOnly data = _scrollPanel.GetDataAtIndex(index);
            var used = _squadData.Contains(data);

            hero.SetHeroData(data, Popup.None, used, false, false);
            hero.Draggable = true;
            hero.Type = HeroIconType.SquadList;
        }


        private void OnHeroRemoved(HeroModel.OnHeroRemovedEvent evt)
        {
            // The removed hero is dropped from the squad set and the panel's full and filtered lists
            // before the cells are refilled.
            if (_squadData.Contains(evt.HeroData))
                _squadData.Remove(evt.HeroData);

            // remove data
            var dataList = _scrollPanel.GetAllData();
            // The removal is applied directly to the lists returned by GetAllData and
            // GetFilteredData, and then RefillCells redraws from them.
            if (dataList.Contains(evt.HeroData))
                dataList.Remove(evt.HeroData);
            _scrollPanel.GetFilteredData().Remove(evt.HeroData);

            _scrollPanel.RefillCells();
        }


        /// <summary>
        /// Despite its name, this handles the add-to-squad request: the hero joins the squad set.
        /// RefreshCells redraws the visible cells, so OnUpdateCellEvent recomputes their used
        /// flags.
        /// </summary>
        private void OnRemoveHeroRequested(OnAddHeroToSquadRequestedEvent evt)
        {
            _squadData.Add(evt.HeroData);
            ScrollView.RefreshCells();
        }

        /// <summary>
        /// Takes the hero out of the squad set, so its icon is drawn as not used after the refresh.
        /// </summary>
        private void OnAddHeroRequested(OnAddHeroRequestedEvent evt)
        {
            _squadData.Remove(evt.HeroData);
            ScrollView.RefreshCells();
        }

        private void OnHeroListShowRequested(OnHeroListShowRequestedEvent evt)
        {
            // The view is set active before the filter reset and the fill, so OnFilterApplied is
            // not ignored while the list is shown.
            IsActive = true;

            Filters.ResetFilter();

            UpdateHeroIconsToSquad(evt.Squad, evt.AvailableHeroes);

            _scrollPanel.OnActivateParent();
        }

        #endregion


        /// <summary>
        /// The panel's data is not cleared here. OnDeactivateParentHandler calls
        /// _scrollPanel.Clear(). A hero is put in the squad set when GetSlotId returns anything
        /// other than -1.
        /// </summary>
        private void UpdateHeroIconsToSquad(Squad squad, List<IHeroDataReadOnly> availableHeroes)
        {
            _squadData.Clear();

            var heroes = new List<IHeroDataReadOnly>(); // potrebna nam je kopija liste da vidimo koji hero nisu u squadu!
            foreach (var hero in availableHeroes)
            {
                heroes.Add(hero);

                var slot = squad.GetSlotId(hero.InstId);
                if (slot != -1)
                    _squadData.Add(hero);
            }

            // Sorting the copy leaves the caller's AvailableHeroes order untouched. Heroes are
            // added strongest first, so the filtered list keeps that order too.
            heroes.Sort(GameContext.HeroModelReadOnly.SortByPower);
            foreach (var hero in heroes)
                _scrollPanel.AddData(hero);

            FilterData();
        }

        

        /// <summary>
        /// While inactive, filter changes are ignored. The next show request refilters anyway
        /// through UpdateHeroIconsToSquad.
        /// </summary>
        private void OnFilterApplied()
        {
            if (IsActive)
            {
                FilterData();
            }
        }


        /// <summary>
        /// Rebuilds the filtered list from all data on each call, keeping the power order. Example:
        /// with filter Fire and items Fire, Water, Fire, two items remain; with None, all three
        /// remain.
        /// </summary>
        private void FilterData()
        {
            var list = _scrollPanel.GetAllData();
            var filteredList = _scrollPanel.GetFilteredData();
            filteredList.Clear();
            foreach (var item in list)
            {
                // ElementType.None acts as the "all elements" filter value.
                if (Filters.FilterType == ElementType.None || Filters.FilterType == item.GetElement())
                    filteredList.Add(item);
            }

            _scrollPanel.RefillCells();
        }


        private void OnActivateParentCompletedHandler(OnActivateParentCompletedEvent evt)
        {
            _scrollPanel.OnActivateParentCompleted();
        }


        /// <summary>
        /// Clears the panel's data, so the next show request starts from an empty list before
        /// AddData.
        /// </summary>
        private void OnDeactivateParentHandler(OnDeactivateParentEvent evt)
        {
            IsActive = false;
            _scrollPanel.Clear();
            _scrollPanel.OnDeactivateParent();
        }
        

        #region EVENT CLASSES
        public struct OnActivateParentCompletedEvent : IEvent
        {
        }

        public struct OnDeactivateParentEvent : IEvent
        {
        }

        /// <summary>
        /// Carries the squad whose slots decide membership and the heroes to list.
        /// </summary>
        public struct OnHeroListShowRequestedEvent : IEvent
        {
            public Squad Squad;
            public List<IHeroDataReadOnly> AvailableHeroes;
        }

        public struct OnAddHeroToSquadRequestedEvent : IEvent
        {
            public IHeroDataReadOnly HeroData;
        }

        public struct OnAddHeroRequestedEvent : IEvent
        {
            public IHeroDataReadOnly HeroData;
        }
        #endregion
    }
}
