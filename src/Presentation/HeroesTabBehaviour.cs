/*
 * Runs the heroes tab: a scrolling list of the player's heroes with element filtering, sorting, a
 * storage capacity display and per-hero notification badges. On first activation it builds a
 * ScrollPanel over the player's hero collection. Each activation, hero addition or removal, filter
 * change and sort change reruns FilterData and then SortData, and SortData refills the visible
 * cells. Cells are bound one at a time in OnUpdateCellEvent from the filtered, sorted data, and a
 * dictionary keyed by hero instance id mirrors hero notifications so cells can show badges.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class HeroesTabBehaviour : TabBehaviour
    {
        public CapacityElement CapacityElement;
        public FilterElement FilterElement;
        public SortElement SortElement;
        public HeroScrollModel HeroScrollModel;
        public LoopScrollRect ScrollView;

        /// <summary>
        /// None means no element filter is applied.
        /// </summary>
        private ElementType _filterType;
        /// <summary>
        /// The sort option last applied by SortData, reused after hero additions, removals and
        /// filter changes.
        /// </summary>
        private int _currentSortOptionId;
        /// <summary>
        /// Maps a hero instance id to whether its badge shows; a removed notification sets the
        /// value to false instead of deleting the key.
        /// </summary>
        private Dictionary<int, bool> _notifications;
        private ScrollPanel<IHeroDataReadOnly> _scrollPanel;
        /// <summary>
        /// 2 selects SortByPower in SortData.
        /// </summary>
        private const int DefaultSortId = 2;
        /// <summary>
        /// With fewer heroes than this, the element filter is ignored and the filter control is
        /// hidden.
        /// </summary>
        private const int MinHeroesForFilter = 8;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // Creates 32 hero icons in the shared pool ahead of time.
            Context.Pools.FillPool<HeroIcon>(32);
            
            _notifications = new Dictionary<int, bool>();
            // Seeds the badge map from the hero notifications that already exist.
            List<NotificationData> notifications = GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Heroes, false);
            foreach (NotificationData notification in notifications)
            {
                _notifications.Add(notification.ObjectId, true);
            }
            ScrollView.LockedUpdate = true;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
          
            EventAggregatorGame.Register<DalleMex.Game.HeroModel.OnHeroAddedEvent>(OnHeroAdded);
            EventAggregatorGame.Register<DalleMex.Game.HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);
            EventAggregatorGame.Register<DalleMex.Game.NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
            EventAggregatorGame.Register<DalleMex.Game.NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
            EventAggregatorGame.Register<DalleMex.Game.HeroModel.OnStorageCapacityChangedEvent>(OnStorageCapacityChanged);
            
            EventAggregator.Register<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
            EventAggregator.Register<StorageUpgradeBehaviour.OnUpgradeClickedEvent>(OnDoUpgrade);
          
            CapacityElement.PlusClickedEvent += OnUpgradeCapacityClicked;
            FilterElement.OnFilterEvent += OnFilterHeroes;
            SortElement.OptionClickedEvent += OnSortData;
            HeroScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorGame.Unregister<DalleMex.Game.HeroModel.OnHeroAddedEvent>(OnHeroAdded);
            EventAggregatorGame.Unregister<DalleMex.Game.HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);
            EventAggregatorGame.Unregister<DalleMex.Game.NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
            EventAggregatorGame.Unregister<DalleMex.Game.NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
            EventAggregatorGame.Unregister<DalleMex.Game.HeroModel.OnStorageCapacityChangedEvent>(OnStorageCapacityChanged);
            
            EventAggregator.Unregister<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
            EventAggregator.Unregister<StorageUpgradeBehaviour.OnUpgradeClickedEvent>(OnDoUpgrade);
            
            CapacityElement.PlusClickedEvent -= OnUpgradeCapacityClicked;
            FilterElement.OnFilterEvent -= OnFilterHeroes;
            SortElement.OptionClickedEvent -= OnSortData;
            HeroScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        /// <summary>
        /// Adds a badge flag for a hero notification, or turns an existing one back on; other
        /// notification types are ignored. No cells are redrawn here, so the badge appears the next
        /// time the cell is bound.
        /// </summary>
        private void OnNotificationAdded(DalleMex.Game.NotificationModel.OnNotificationAddedEvent evt)
        {
            if (evt.NotificationData.NotificationType == NotificationType.Heroes)
            {
                int id = evt.NotificationData.ObjectId;
                if (_notifications.ContainsKey(id))
                {
                    _notifications[id] = true;
                }
                else
                {
                    _notifications.Add(id, true);
                }
            }
        }

        private void OnNotificationsRemoved(DalleMex.Game.NotificationModel.OnNotificationsRemovedEvent evt)
        {
            List<NotificationData> notifications = evt.Notifications;
            foreach (NotificationData notification in notifications)
            {
                if (notification.NotificationType == NotificationType.Heroes)
                {
                    int id = notification.ObjectId;
                    if (_notifications.ContainsKey(id))
                    {
                        _notifications[id] = false;
                    }
                }
            }

            // Cells are redrawn only while the parent is active; otherwise the cleared flags take
            // effect the next time cells are bound.
            if (_parent.IsActive)
            {
                _scrollPanel.RefreshCells();
            }
        }

        /// <summary>
        /// Clears the element filter and puts the sort control and the filter control back to their
        /// defaults.
        /// </summary>
        private void ResetFilter()
        {
            _filterType = DalleMex.Game.ElementType.None;
            SortElement.ToggleFromCode(DefaultSortId);
            FilterElement.ResetFilter();
        }

        /// <summary>
        /// Opens the storage upgrade popup in one of two forms: with price and amount when the
        /// model allows an upgrade, or in its max-capacity form otherwise. ShowDescription1 is true
        /// when storage is full or over, for example 50 heroes with a capacity of 50.
        /// </summary>
        private void OnUpgradeCapacityClicked()
        {
            if (GameContext.HeroModelReadOnly.CanUpgradeStorage())
            {
                List<Price> priceOfStorageUpgrade = GameContext.HeroModelReadOnly.GetPriceOfStorageUpgrade();
                long storageUpgradeAmount = GameContext.HeroModelReadOnly.GetStorageUpgradeAmount();
                int capacity = GameContext.HeroModelReadOnly.GetStorageCapacity();
                int count = GameContext.HeroModelReadOnly.GetCount();
                Context.PopupModel.OpenPopup<StorageUpgradeBehaviour.OpenProperties>(Popup.StorageUpgrade, new StorageUpgradeBehaviour.OpenProperties { Price = priceOfStorageUpgrade, Amount = storageUpgradeAmount, StorageType = StorageType.Heroes, ShowDescription1 = count >= capacity});
            }
            else
            {
                Context.PopupModel.OpenPopup<StorageUpgradeBehaviour.OpenProperties>(Popup.StorageUpgrade, new StorageUpgradeBehaviour.OpenProperties { StorageType = StorageType.Heroes, ShowDescription1 = false, MaxCapacityReached = true});
            }
        }

        private void OnDoUpgrade(StorageUpgradeBehaviour.OnUpgradeClickedEvent evt)
        {
            // The upgrade click event is global, and this check keeps the tab from issuing the
            // upgrade command while its parent is inactive.
            if (_parent.IsActive)
            {
                AddCommand(new UpgradeHeroesStorageCommandInputData());
            }
        }

        private void OnStorageCapacityChanged(DalleMex.Game.HeroModel.OnStorageCapacityChangedEvent evt)
        {
            DrawStorageCapacity();
        }

        private void DrawStorageCapacity()
        {
            CapacityElement.SetCapacity(GameContext.HeroModelReadOnly.GetStorageCapacity());
        }
        
        private void DrawStorageAmount()
        {
            CapacityElement.SetCurrentAmount(GameContext.HeroModelReadOnly.GetCount());
        }

        /// <summary>
        /// Updates the count, then rebuilds the filtered list and sorts it again with the current
        /// option, which refills the cells; nothing happens while the parent is inactive.
        /// </summary>
        private void OnHeroAdded(DalleMex.Game.HeroModel.OnHeroAddedEvent evt)
        {
            if (_parent.IsActive)
            {
                DrawStorageAmount();
                FilterData();
                SortData(_currentSortOptionId);
            }
        }

        private void OnHeroRemoved(DalleMex.Game.HeroModel.OnHeroRemovedEvent evt)
        {
            // Same refresh as for an added hero.
            if (_parent.IsActive)
            {
                DrawStorageAmount();
                FilterData();
                SortData(_currentSortOptionId);
            }
        }

        /// <summary>
        /// Rebuilds the list returned by GetFilteredData from GetAllData. A hero passes when no
        /// filter is set, when its element matches, or when there are fewer than 8 heroes in all.
        /// For example, 5 heroes with a Fire filter keep all 5, while 12 heroes keep only the Fire
        /// ones. This does not reorder or redraw anything, so callers run SortData afterwards.
        /// </summary>
        private void FilterData()
        {
            List<IHeroDataReadOnly> allData = _scrollPanel.GetAllData();
            List<IHeroDataReadOnly> filteredData = _scrollPanel.GetFilteredData();
            filteredData.Clear();

            foreach (IHeroDataReadOnly heroData in allData)
            {
                if (_filterType == ElementType.None || _filterType == heroData.GetElement() || allData.Count < MinHeroesForFilter)
                {
                    filteredData.Add(heroData);
                }
            }

            FilterElement.gameObject.SetActive(allData.Count >= MinHeroesForFilter);
        }

        /// <summary>
        /// Each time the tab is shown, the sort control is made visible and the filter and sort go
        /// back to their defaults.
        /// </summary>
        public override void Show()
        {
            base.Show();
            SortElement.gameObject.SetActive(true);
            
            ResetFilter();
        }

        /// <summary>
        /// The ScrollPanel is created on the first activation only, over the player's hero
        /// collection with 24 items per page; later activations reuse it. Every activation redraws
        /// the capacity display, filters the list and sorts by the default option, so a sort picked
        /// earlier is not kept.
        /// </summary>
        public override void OnActivateParent()
        {
            base.OnActivateParent();
            if (_scrollPanel == null)
            {
                _scrollPanel = new ScrollPanel<IHeroDataReadOnly>(true, true);
                _scrollPanel.ScrollView = ScrollView;
                _scrollPanel.MaxOnPage = 24;
                _scrollPanel.SetCustomData(GameContext.HeroModelReadOnly.PlayerHeroesReadOnly);
            }
            DrawStorageAmount();
            DrawStorageCapacity();
            FilterData();
            SortData(DefaultSortId);
            _scrollPanel.OnActivateParent();
        }

        public override void OnActivateParentCompleted()
        {
            base.OnActivateParentCompleted();
            _scrollPanel.OnActivateParentCompleted();
        }

        public override void OnDeactivateParentCompleted()
        {
            base.OnDeactivateParentCompleted();
            // The panel exists only after the first OnActivateParent, so a deactivation before
            // that does nothing.
            if (_scrollPanel == null)
            {
                return;
            }
            _scrollPanel.OnDeactivateParent();
        }

        /// <summary>
        /// Reacts only to TrainingCamp-type icons, the type OnUpdateCellEvent gives every cell in
        /// this list. It deletes that hero's notification if one exists, then opens hero details
        /// with the current filtered, sorted list as SortedHeroes.
        /// </summary>
        private void OnHeroIconClicked(HeroIcon.OnClickedEvent evt)
        {
            if (!_parent.IsActive)
            {
                return;
            }
            
            if (evt.HeroIcon.Type == HeroIconType.TrainingCamp)
            {
                IHeroDataReadOnly heroData = GameContext.HeroModelReadOnly.GetHero(evt.HeroIcon.GetHeroInstId(), true);
                int heroId = evt.HeroIcon.GetHeroInstId();
                NotificationData notification = GameContext.NotificationModelReadOnly.GetNotification(NotificationType.Heroes, heroId, false);
                if (notification != null)
                {
                    List<NotificationData> notifications = new List<NotificationData>();
                    notifications.Add(notification);
                    AddCommand(new DeleteNotificationsInput{ Notifications = notifications});
                }
                List<IHeroDataReadOnly> heroesData = _scrollPanel.GetFilteredData();
                Context.PopupModel.OpenPopup<HeroDetailBehaviour.OpenProperties>(Popup.HeroDetail, new HeroDetailBehaviour.OpenProperties{HeroData = heroData, SortedHeroes = heroesData, State = HeroDetailBehaviour.State.FromHeroes});
            }
        }

        /// <summary>
        /// Turning a button off clears the filter. Turning one on takes the element from the
        /// button, which is expected to be an ElementFilterButtonBehaviour.
        /// </summary>
        private void OnFilterHeroes(FilterButtonElement filterButtonElement, bool isOn)
        {
            if (!_parent.IsActive)
            {
                return;
            }
            
            if (!isOn)
            {
                _filterType = ElementType.None;
            }
            else
            {
                _filterType = (filterButtonElement as ElementFilterButtonBehaviour).ElementType;
            }

            FilterData();
            SortData(_currentSortOptionId);
        }

        /// <summary>
        /// Binds one visible cell to the data at the given index. SetHeroData resets Type to
        /// Generic and hides the badge, so Type is set after it, and the badge is shown again only
        /// when the hero's flag is true.
        /// </summary>
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            HeroIcon heroIcon = cell.GetComponent<HeroIcon>();
            IHeroDataReadOnly heroData = _scrollPanel.GetDataAtIndex(index);
            heroIcon.SetHeroData(heroData, Popup.None,false, false, false);
            heroIcon.Type = HeroIconType.TrainingCamp;
            int instId = heroData.InstId;
            if (_notifications.ContainsKey(instId) && _notifications[instId])
            {
                heroIcon.ShowNotification();
            }
        }

        public override void Hide()
        {
            // If the tab is active when hidden, it hides the sort control and deletes the hero
            // notifications returned for the tab.
            if (IsActive)
            {
                SortElement.gameObject.SetActive(false);
                List<NotificationData> notifications = GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Heroes, false);
                if (notifications.Count > 0)
                {
                    AddCommand(new DeleteNotificationsInput{Notifications = notifications});
                }
            }
            base.Hide();
        }

        /// <summary>
        /// Labels for the sort options; SortData maps option 1 to level, 2 to power and any other
        /// id to stars.
        /// </summary>
        protected override void Localize()
        {
            base.Localize();

            List<string> dropdown = new List<string>();
            dropdown.Add("Level");
            dropdown.Add("Power");
            dropdown.Add("Stars");
            SortElement.Localize(dropdown);
        }

        private void OnSortData(int sortOptionId)
        {
            // Ignores option 0 and re-selection of the option already applied.
            if (sortOptionId != 0 && _currentSortOptionId != sortOptionId)
            {
                FilterData();
                SortData(sortOptionId);
            }
        }

        /// <summary>
        /// Records the option so later refreshes reuse it, sorts the panel's data with the matching
        /// model sort, and refills the cells.
        /// </summary>
        private void SortData(int sortOptionId)
        {
            _currentSortOptionId = sortOptionId;
            switch (_currentSortOptionId)
            {
                case 1:
                    _scrollPanel.Sort(GameContext.HeroModelReadOnly.SortByLevel);
                    break;
                case 2:
                    _scrollPanel.Sort(GameContext.HeroModelReadOnly.SortByPower);
                    break;
                default:
                    _scrollPanel.Sort(GameContext.HeroModelReadOnly.SortByStars);
                    break;
            }
            _scrollPanel.RefillCells();
        }
    }
}
