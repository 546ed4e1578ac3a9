/*
 * Drives the hero retirement screen. It lists the player's heroes in a scroll panel, lets the
 * player place them into altar slots by click or drag, previews the combined loot, and queues one
 * disassemble command per slotted hero. Selection lives in _selectedHeroes, keyed by hero instance
 * id, and is kept in step with AltarSlots through FillSlot and FreeSlot; both refresh the cells so
 * icons redraw with their selected flag. The list is rebuilt by FilterData then SortData when the
 * screen opens, when a filter is applied, and when the hero model adds or removes a hero while the
 * screen is active.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;


namespace DalleMex.Presentation
{
    public class AltarBehaviour : LoopBehaviour<PopupProperties>
    {
        public TextMeshProUGUI TotalCountText;

        public Button PreviewButton;

        public TextButtonElement DisassembleButton;

        public AltarSlotsBehaviour AltarSlots;

        public HeroesFiltersBehaviour AltarFilters;

        public LoopScrollRect ScrollView;

        public HeroScrollModel HeroScrollModel;

        /// <summary>
        /// Maps a hero instance id to whether that hero sits in an altar slot, and a missing key
        /// reads as not selected. Entries set to false stay in the map until Reset clears it.
        /// </summary>
        private Dictionary<int, bool> _selectedHeroes;

        /// <summary>
        /// Holds all heroes plus the filtered list the cells draw from. It is created only in
        /// OnGameContextReady, so it is null before then.
        /// </summary>
        private ScrollPanel<IHeroDataReadOnly> _scrollPanel;

        #region Behaviour

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            CoreLoop = CoreLoop.Altar;
            _selectedHeroes = new Dictionary<int, bool>();

            ScrollView.LockedUpdate = true;
            _scrollPanel = new ScrollPanel<IHeroDataReadOnly>(true, true);
            _scrollPanel.ScrollView = ScrollView;
            _scrollPanel.MaxOnPage = 12;
            // The source is the model's read-only hero collection, and FilterData rebuilds the
            // filtered list from it.
            _scrollPanel.SetCustomData(GameContext.HeroModelReadOnly.PlayerHeroesReadOnly);

            // Starts with the preview hidden and the retire button locked, because no slot is
            // filled yet.
            HidePreviewButton();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // These events arrive for every HeroIcon, so the handlers check IsActive and the icon
            // type before acting.
            EventAggregator.Register<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
            EventAggregator.Register<HeroIcon.OnEndDragEvent>(OnOnEndDragEvent);

            EventAggregatorGame.Register<HeroModel.OnHeroAddedEvent>(OnHeroAdded);
            EventAggregatorGame.Register<HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);

            AltarFilters.FilterAppliedEvent += OnFilterApplied;
            HeroScrollModel.UpdateCellEvent += OnUpdateCellEvent;

            // Drag-and-drop inside the slots is routed back through FreeSlot and FillSlot, so the
            // selection map stays in step with the slots.
            AltarSlots.FreeSlotEvent += FreeSlot;
            AltarSlots.FillSlotEvent += FillSlot;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
            EventAggregator.Unregister<HeroIcon.OnEndDragEvent>(OnOnEndDragEvent);

            EventAggregatorGame.Unregister<HeroModel.OnHeroAddedEvent>(OnHeroAdded);
            EventAggregatorGame.Unregister<HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);

            AltarFilters.FilterAppliedEvent -= OnFilterApplied;
            HeroScrollModel.UpdateCellEvent -= OnUpdateCellEvent;

            AltarSlots.FreeSlotEvent -= FreeSlot;
            AltarSlots.FillSlotEvent -= FillSlot;
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);

            var currencies = new List<GameCurrency>();
            currencies.Add(GameCurrency.Gold);
            currencies.Add(GameCurrency.HeroStone);
            ShowCurrencies(currencies);

            // Filter and then sort, the same order used by OnFilterApplied and the hero-model
            // handlers.
            FilterData();
            SortData();

            DrawHeroesTotalAmount();
            // Each opening clears the selection, the slots and the filters. ResetFilter only flags
            // a change, so the filters' next Update raises FilterAppliedEvent and the list is
            // filtered and sorted once more while active.
            Reset();

            _scrollPanel.OnActivateParent();
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();
            _scrollPanel.OnActivateParentCompleted();
        }

        protected override void OnDeactivateCompleted()
        {
            // The null check covers a deactivation before OnGameContextReady has created the
            // panel.
            if (_scrollPanel != null)
            {
                _scrollPanel.OnDeactivateParent();
            }
            base.OnDeactivateCompleted();
        }

        protected override void Localize()
        {
            base.Localize();

            DisassembleButton.SetText("Retire");
        }

        protected void Reset()
        {
            // The map is cleared before RefreshCells so every icon redraws as unselected.
            _selectedHeroes.Clear();
            RefreshCells();

            AltarFilters.ResetFilter();
            AltarSlots.Empty();

            HidePreviewButton();
        }

        #endregion
        #region DataAndSorting

        private void SortData()
        {
            // The comparer orders the panel data. OnSmartFillClicked walks the filtered list in
            // index order, so this order decides which heroes Smart Fill picks.
            _scrollPanel.Sort(GameContext.HeroModelReadOnly.SortByPowerAscending);
            _scrollPanel.RefillCells();
        }

        private void OnFilterApplied()
        {
            // Filter changes while the screen is hidden are ignored here; the next activation
            // filters and sorts anyway.
            if (IsActive)
            {
                FilterData();
                SortData();
            }
        }

        private void FilterData()
        {
            // The filtered list is the panel's own list, cleared and refilled in place rather than
            // replaced.
            List<IHeroDataReadOnly> allData = _scrollPanel.GetAllData();
            List<IHeroDataReadOnly> filteredData = _scrollPanel.GetFilteredData();

            filteredData.Clear();
            foreach (IHeroDataReadOnly heroData in allData)
            {
                // An element filter of None passes every hero; any other value needs a matching
                // element.
                if ((AltarFilters.FilterType == ElementType.None || AltarFilters.FilterType == heroData.GetElement()))
                {
                    // A stars filter of 0 passes all heroes, 1 to 4 need that exact star count,
                    // and 5 passes only heroes with more than 5 stars. && binds before ||, so
                    // filter 3 keeps a 3-star hero and drops a 4-star one, filter 5 drops a 5-star
                    // hero and keeps a 6-star one, and any other value keeps nothing.
                    if (AltarFilters.StarsFilterType == 0 || AltarFilters.StarsFilterType < 5 && AltarFilters.StarsFilterType == heroData.GetStars() || AltarFilters.StarsFilterType == 5 && heroData.GetStars() > 5)
                    {
                        filteredData.Add(heroData);
                    }
                }
            }

            // The filter bar shows only when the player owns at least 8 heroes, counted before
            // filtering: 7 heroes hide it and 8 show it.
            if(allData.Count < 8)
            {
                AltarFilters.gameObject.SetActive(false);
            }
            else
            {
                AltarFilters.gameObject.SetActive(true);
            }

            AltarFilters.DrawFilteredAmount(filteredData.Count);
        }


        #endregion

        #region Cells

        /// <summary>
        /// Called when a cell is bound to panel data at index, including when it is re-bound during
        /// scrolling.
        /// </summary>
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            var icon = cell.GetComponent<HeroIcon>();
            IHeroDataReadOnly heroData = _scrollPanel.GetDataAtIndex(index);
            // The selected state is read from the map, so re-bound icons keep their highlight.
            bool selected = IsSelected(heroData);

            icon.SetHeroData(heroData, Popup.None, selected, heroData.IsLockedForAltar);
            // The AltarList type lets the click and drag handlers tell list icons apart from slot
            // icons, which are typed Squad.
            icon.Type = HeroIconType.AltarList;
            icon.Draggable = true;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Returns false for heroes never selected.
        /// </summary>
        private bool IsSelected(IHeroDataReadOnly heroData)
        {
            bool result = false;
            if (_selectedHeroes.ContainsKey(heroData.InstId))
            {
                result = _selectedHeroes[heroData.InstId];
            }
            return result;
        }

        /// <summary>
        /// Adds the id on first use and overwrites the value afterwards.
        /// </summary>
        private void SetSelected(IHeroDataReadOnly heroData, bool value)
        {
            if (_selectedHeroes.ContainsKey(heroData.InstId))
            {
                _selectedHeroes[heroData.InstId] = value;
            }
            else
            {
                _selectedHeroes.Add(heroData.InstId, value);
            }
        }

        #endregion

        #region GUI

        private void DrawHeroesTotalAmount()
        {
            // Counts every hero in the model, not the filtered count that the filters panel shows.
            TotalCountText.text = GameContext.HeroModelReadOnly.GetCount().ToString();
        }

        #endregion

        #region Events

        private void OnOnEndDragEvent(HeroIcon.OnEndDragEvent evt)
        {
            if (!IsActive)
            {
                return;
            }
            // Only list icons and slot icons take part, and other icon types are ignored.
            if(evt.HeroIcon.Type != HeroIconType.AltarList && evt.HeroIcon.Type != HeroIconType.Squad)
            {
                return;
            }
            // The hero data is looked up again in the model by the icon's instance id.
            IHeroDataReadOnly heroData = GameContext.HeroModelReadOnly.GetHero(evt.HeroIcon.GetHeroInstId());
            AltarSlots.OnOnEndDragHandler(evt.HeroIcon, heroData, evt.EventData);
        }

        private void OnHeroIconClicked(HeroIcon.OnClickedEvent evt)
        {
            if (!IsActive)
            {
                return;
            }
            if (evt.HeroIcon.Type != HeroIconType.AltarList && evt.HeroIcon.Type != HeroIconType.Squad)
            {
                return;
            }
            IHeroDataReadOnly heroData = GameContext.HeroModelReadOnly.GetHero(evt.HeroIcon.GetHeroInstId());
            // For a list icon: a selected hero is removed from its slot, an unselected unlocked
            // hero goes to the first free slot, and a locked hero shows its lock reason.
            if (evt.HeroIcon.Type == HeroIconType.AltarList)
            {
                if (IsSelected(heroData))
                {
                    FreeSlot(heroData);
                }
                else if(!heroData.IsLockedForAltar)
                {
                    FillSlot(heroData);
                }
                else
                {
                    evt.HeroIcon.ShowLockReason();
                }
            }
            else if (evt.HeroIcon.Type == HeroIconType.Squad)
            {
                // Clicking a hero inside a slot removes it.
                FreeSlot(heroData);
            }
        }

        #endregion

        #region Slots

        private void HidePreviewButton()
        {
            PreviewButton.gameObject.SetActive(false);
            // The retire button stays locked with this hint until a hero is slotted.
            DisassembleButton.Lock("Choose Agents to Retire.");
        }

        private void ShowPreviewButton()
        {
            PreviewButton.gameObject.SetActive(true);
            DisassembleButton.Unlock();
        }

        private void FreeSlot(IHeroDataReadOnly heroData)
        {
            // Selection and cells change only when the hero was found in a slot; otherwise nothing
            // happens.
            bool removed = AltarSlots.RemoveHeroFromSlot(heroData);
            if (removed)
            {
                SetSelected(heroData, false);
                RefreshCells();

                // The preview stays visible while any slot is still in use.
                if (AltarSlots.IsEmpty)
                {
                    HidePreviewButton();
                }
            }
        }

        private void FillSlot(IHeroDataReadOnly heroData, HeroSlotBehaviour slot = null, Vector3? position = null)
        {
            // With no slot given, AltarSlots uses the first empty slot, and position is where the
            // icon starts its fly-in. When no slot is free this returns false and the selection is
            // left untouched.
            bool added = AltarSlots.AddHeroToSlot(heroData, slot, position);
            if (added)
            {
                SetSelected(heroData, true);
                RefreshCells();

                ShowPreviewButton();
            }
        }

        #endregion

        #region GameEvents

        private void OnHeroAdded(HeroModel.OnHeroAddedEvent evt)
        {
            if (IsActive)
            {
                FilterData();
                SortData();
            }
            DrawHeroesTotalAmount();
        }

        private void OnHeroRemoved(HeroModel.OnHeroRemovedEvent evt)
        {
            if (IsActive)
            {
                FilterData();
                SortData();
            }
            DrawHeroesTotalAmount();
        }

        /// <summary>
        /// Called with readOnly true for "Loot Preview" and with false before retiring for "Loot
        /// Summary".
        /// </summary>
        private void ShowRewards(bool readOnly = true)
        {
            var heroDatas = AltarSlots.SelectedHeroes();

            var rewards = new List<Reward>();
            var rewardsDictionary = new RewardsDictionary();

            foreach (IHeroDataReadOnly heroData in heroDatas)
            {
                // For each slotted hero: its disassemble rewards, one weapon reward at the
                // weapon's level if a weapon is equipped, and one item reward per equipped item.
                rewards.AddRange(GameContext.HeroModelReadOnly.GetDissasembleRewards(heroData.InstId));
                IWeaponDataReadOnly weaponData = heroData.WeaponData;
                if (weaponData != null)
                {
                    rewards.Add(new Reward
                    {
                        RewardType = RewardType.Weapons,
                        Amount = 1,
                        TypeId = GameContext.RewardsModelReadOnly.GetRewardDefId(RewardType.Weapons,weaponData.DefId),
                        Level = weaponData.GetLevel(),
                    });
                }
                var itemsEquipped = GameContext.HeroModelReadOnly.GetEquippedItems(heroData.InstId);
                foreach (var itemId in itemsEquipped)
                {
                    rewards.Add(new Reward
                    {
                        RewardType = RewardType.Items,
                        Amount = 1,                        
                        TypeId = itemId
                    });
                }
            }
			
            // Every collected reward is passed to the RewardsDictionary before the popup opens.
            foreach (Reward reward in rewards)
            {
                rewardsDictionary.AddReward(reward);
            }

            PopupModel.OpenPopup<RewardsListBehaviour.RewardsListProperties>(Popup.RewardsList, new RewardsListBehaviour.RewardsListProperties
            {
                Rewards = rewardsDictionary,
                ReadOnly = readOnly,
                ShowDoubleClaim = false,
                Title = readOnly ? "Loot Preview" : "Loot Summary"
            });
        }

        private void RefreshCells()
        {
            _scrollPanel.RefreshCells();
        }
        #endregion

        #region ClickEvents
        public void OnSmartFillClicked()
        {
            // The number of free slots is the slot count minus the used-slot counter.
            var slots = AltarSlots.GetNumberOfFreeSlots();
            if (slots > 0)
            {
                var heroDatas = _scrollPanel.GetFilteredData();
                // Walks the filtered list in display order and skips locked or already selected
                // heroes until the free slots run out. For example, with 2 free slots and a first
                // entry that is locked, the second and third entries are taken if they qualify.
                for (var i = 0; slots > 0 && i < heroDatas.Count;i++)
                {
                    IHeroDataReadOnly heroData = heroDatas[i];
                    if (!heroData.IsLockedForAltar && !IsSelected(heroData))
                    {
                        FillSlot(heroData);
                        slots--;    
                    }                    
                }
            }
        }

        public void OnPreviewClicked()
        {
            ShowRewards();
        }

        public void OnDisenchantClicked()
        {
            // The summary is built from the slots before Reset empties them; in the other order
            // the summary would list nothing.
            ShowRewards(false);
            var heroDatas = AltarSlots.SelectedHeroes();
            foreach (IHeroDataReadOnly heroData in heroDatas)
            {
                // Queues one disassemble command per slotted hero, by instance id.
                AddCommand(new DisassembleHeroCommandInputData
                {
                    HeroInstId = heroData.InstId
                }, false);
            }
            
            // Clears the selection, slots and filters, then re-sorts the list.
            Reset();
            SortData();
        }

        public void OnMarketClicked()
        {
            PopupModel.OpenPopup<PopupProperties>(Popup.RetirementMarket, null);
        }
        #endregion
    }
}
