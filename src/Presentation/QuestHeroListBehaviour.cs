/*
 * Scrollable hero list for the guild quest screen, driven by events from its parent. A show
 * request resets the element filter, loads all player heroes into the scroll panel, filters them
 * by element and sorts them by power. Activation-completed and deactivation events are forwarded
 * to the panel, and deactivation also clears its data. Each visible cell receives the hero at its
 * index and a locked overlay for heroes the guild quests model reports as locked. Add and remove
 * requests only redraw the existing cells.
 */
using DalleMex.Common;
using DalleMex.Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class QuestHeroListBehaviour : Behaviour
    {
        public HeroesFiltersBehaviour Filters;

        public HeroScrollModel HeroScrollModel;


        public LoopScrollRect ScrollView;


        private ScrollPanel<IHeroDataReadOnly> _scrollPanel;


        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // The panel shows at most 12 entries per page.
            _scrollPanel = new ScrollPanel<IHeroDataReadOnly>(false, false);
            _scrollPanel.ScrollView = ScrollView;
            _scrollPanel.MaxOnPage = 12;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<OnShowRequestedEvent>(OnShowRequested);
            EventAggregator.Register<OnActivateParentCompletedEvent>(OnActivateParentCompletedHandler);
            EventAggregator.Register<OnDeactivateParentEvent>(OnDeactivateParentHandler);
            EventAggregator.Register<OnAddHeroRequestedEvent>(OnAddHeroRequested);
            EventAggregator.Register<OnRemoveHeroRequestedEvent>(OnRemoveHeroRequested);

            Filters.FilterAppliedEvent += OnFilterApplied;
            LoopScrollModel loopScrollModel = GetComponent<LoopScrollModel>();
            // LoopScrollModel is looked up on this same GameObject when registering and again when
            // unregistering, so it must be present for both.
            loopScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnShowRequestedEvent>(OnShowRequested);
            EventAggregator.Unregister<OnActivateParentCompletedEvent>(OnActivateParentCompletedHandler);
            EventAggregator.Unregister<OnDeactivateParentEvent>(OnDeactivateParentHandler);
            EventAggregator.Unregister<OnAddHeroRequestedEvent>(OnAddHeroRequested);
            EventAggregator.Unregister<OnRemoveHeroRequestedEvent>(OnRemoveHeroRequested);

            Filters.FilterAppliedEvent -= OnFilterApplied;
            LoopScrollModel loopScrollModel = GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        /// <summary>
        /// The scroll view asks for a cell's contents by index, and the hero is read from the panel
        /// at that index. The icon is set with GuildQuestDetail as its popup id.
        /// </summary>
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            HeroIcon script = cell.GetComponent<HeroIcon>();
            IHeroDataReadOnly heroData = _scrollPanel.GetDataAtIndex(index);
            script.SetHeroData(heroData, Popup.GuildQuestDetail);
            // The lock state is checked again on every cell update, so a refresh picks up heroes
            // that were locked or unlocked since the last draw.
            if (MultiplayerContext.GuildQuestsModel.IsHeroLocked(script.HeroData.InstId))
            {
                script.LockedPanel.SetActive(true);
            }
            else
            {
                script.LockedPanel.SetActive(false);
            }
        }


        public struct OnShowRequestedEvent : IEvent
        {
        }

        public struct OnActivateParentCompletedEvent : IEvent
        {
        }

        public struct OnDeactivateParentEvent : IEvent
        {
        }

        public struct OnAddHeroRequestedEvent : IEvent
        {
            // data relevant for the event
            public IHeroDataReadOnly HeroData;
        }

        public struct OnRemoveHeroRequestedEvent : IEvent
        {
            // data relevant for the event
            public IHeroDataReadOnly HeroData;
        }

        /// <summary>
        /// Adding or removing a hero only refreshes the cells; the list contents stay the same, and
        /// refreshing redraws the lock overlays.
        /// </summary>
        private void OnRemoveHeroRequested(OnRemoveHeroRequestedEvent evt)
        {
            ScrollView.RefreshCells();
        }

        private void OnAddHeroRequested(OnAddHeroRequestedEvent evt)
        {
            ScrollView.RefreshCells();
        }

        private void OnShowRequested(OnShowRequestedEvent evt)
        {
            // The filter is reset before data is loaded, so FilterData in UpdateHeroIconsToSquad
            // reads the reset filter.
            Filters.ResetFilter();
            UpdateHeroIconsToSquad();
            _scrollPanel.OnActivateParent();
        }

        private void OnActivateParentCompletedHandler(OnActivateParentCompletedEvent evt)
        {
            _scrollPanel.OnActivateParentCompleted();
        }

        private void OnDeactivateParentHandler(OnDeactivateParentEvent evt)
        {
            // Clearing on deactivation matters because the next show adds every hero again;
            // without it the same heroes would appear twice.
            _scrollPanel.Clear();
            _scrollPanel.OnDeactivateParent();
        }

        /// <summary>
        /// Every player hero is added without checks, and then the filter and the power sort are
        /// applied.
        /// </summary>
        private void UpdateHeroIconsToSquad()
        {
            List<IHeroDataReadOnly> orderedHeroes = new List<IHeroDataReadOnly>();

            foreach (IHeroDataReadOnly hero in GameContext.HeroModelReadOnly.PlayerHeroesReadOnly)
            {
                orderedHeroes.Add(hero);
            }

            foreach (IHeroDataReadOnly fakeOneHeroData in orderedHeroes)
            {
                _scrollPanel.AddData(fakeOneHeroData);
            }

            FilterData();
            SortData();
        }

        private void OnFilterApplied()
        {
            // Filter changes are ignored while inactive; the next show resets the filter and
            // rebuilds the list anyway.
            if (IsActive)
            {
                FilterData();
                SortData();
            }
        }

        /// <summary>
        /// Rebuilds the filtered list in place: the list returned by GetFilteredData is cleared and
        /// refilled, so the panel sees the result without a separate assignment.
        /// </summary>
        private void FilterData()
        {
            List<IHeroDataReadOnly> dataList = _scrollPanel.GetAllData();
            List<IHeroDataReadOnly> resultList = _scrollPanel.GetFilteredData();
            resultList.Clear();

            foreach (IHeroDataReadOnly data in dataList)
            {
                // ElementType.None means no filter: every hero passes.
                if (Filters.FilterType == ElementType.None || Filters.FilterType == data.GetElement())
                {
                    resultList.Add(data);
                }
            }
        }

        private void SortData()
        {
            // The sort goes first and the cells are refilled afterwards, so the visible cells show
            // the new order.
            _scrollPanel.Sort(GameContext.HeroModelReadOnly.SortByPower);
            _scrollPanel.RefillCells();
        }
    }
}
