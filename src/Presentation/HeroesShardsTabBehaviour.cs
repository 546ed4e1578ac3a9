/*
 * Shows the player's hero shards in a recycling scroll list and tracks which shards carry a
 * notification. Notification state is kept in a dictionary keyed by shard definition id, filled
 * when the game context is ready and updated by add and remove events; it drives both a per-cell
 * marker and a tab-level icon. The scroll panel is created lazily on the first parent activation,
 * and Show filters the model's shards down to hero shards with a positive amount before refilling
 * cells. Hiding the active tab or clicking a shard sends a delete-notifications command.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class HeroesShardsTabBehaviour : TabBehaviour
    {
        public Image NotificationIcon;
        public TextMeshProUGUI ShardsInfoText;
        public LoopScrollRect ScrollView;
        public ShardScrollModel ShardScrollModel;

        /// <summary>
        /// Created on the first OnActivateParent; Show, FilterData and RefillCells use it without a
        /// null check, so they rely on the parent having activated first.
        /// </summary>
        private ScrollPanel<IShardDataReadOnly> _scrollPanel;
        /// <summary>
        /// Keyed by shard def_id, which matches the notification ObjectId; true means the cell
        /// shows its marker. Removal sets an entry to false rather than deleting it.
        /// </summary>
        private Dictionary<int, bool> _notifications;
        /// <summary>
        /// Becomes true once OnGameContextReady has loaded notifications; until then activation
        /// hides the tab icon.
        /// </summary>
        private bool _initialized = false;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            _notifications = new Dictionary<int, bool>();
            
            // Notification stuff 
            List<NotificationData> notifications = GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.HeroesShards);
            foreach (var notificationData in notifications)
            {
                // Dictionary.Add throws if two notifications share an ObjectId.
                _notifications.Add(notificationData.ObjectId, true);
            }
            NotificationIcon.gameObject.SetActive(notifications.Count > 0);

            _initialized = true;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorGame.Register<NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
            EventAggregatorGame.Register<NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
            EventAggregatorGame.Register<ShardModel.OnShardChangedEvent>(OnShardChanged);
            EventAggregator.Register<ShardIcon.OnClickedEvent>(OnShardIconClicked);
            ShardScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
            EventAggregatorGame.Unregister<NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
            EventAggregatorGame.Unregister<ShardModel.OnShardChangedEvent>(OnShardChanged);
            EventAggregator.Unregister<ShardIcon.OnClickedEvent>(OnShardIconClicked);
            ShardScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }
        
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            ShardSlot slot = cell.GetComponent<ShardSlot>();
            // Cells are recycled, so each update rebinds the slot to whatever data sits at this
            // index.
            IShardDataReadOnly shardData = _scrollPanel.GetDataAtIndex(index);

            slot.SetShardData(shardData, Popup.None);
                
            int shardDefId = shardData.def_id;
            // A missing key and a false value both mean no marker.
            if (_notifications.ContainsKey(shardDefId) && _notifications[shardDefId])
            {
                slot.ShowNotification();
            }
        }

        public override void OnActivateParent()
        {
            base.OnActivateParent();
            
            if (_scrollPanel == null)
            {
                _scrollPanel = new ScrollPanel<IShardDataReadOnly>(true, true);
                _scrollPanel.ScrollView = ScrollView;
                _scrollPanel.MaxOnPage = 18;
                // The panel's source is the model's player shard collection; FilterData reads it
                // back through GetAllData.
                _scrollPanel.SetCustomData(GameContext.ShardModelReadOnly.PlayerShardsReadOnly);
            }
            
            _scrollPanel.OnActivateParent();

            if (!_initialized)
            {
                NotificationIcon.gameObject.SetActive(false);
            }
        }
        
        public override void OnActivateParentCompleted()
        {
            base.OnActivateParentCompleted();
            _scrollPanel.OnActivateParentCompleted();
        }

        public override void OnDeactivateParentCompleted()
        {
            base.OnDeactivateParentCompleted();

            // The panel only exists after a first activation, so deactivating before that has
            // nothing to forward.
            if ( _scrollPanel == null)
            {
                return;
            }
            
            _scrollPanel.OnDeactivateParent();
        }
        
        public override void Show()
        {
            base.Show();
            
            FilterData();
            RefillCells();
        }

        public override void Hide()
        {
            // Only an active tab clears notifications, and the clear runs before base.Hide so
            // IsActive still reflects the visible state.
            if (IsActive)
            {
                List<NotificationData> notificationData = GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.HeroesShards);
            
                if ( notificationData.Count > 0)
                {
                    var deleteNotificationInput = new DeleteNotificationsInput
                    {
                        Notifications = notificationData
                    };
                
                    // Every hero-shard notification is deleted in one command once the player has
                    // left the tab.
                    AddCommand(deleteNotificationInput);
                }
            }
            
            base.Hide();
        }
        
        
        private void OnNotificationAdded(NotificationModel.OnNotificationAddedEvent evt)
        {
            if (evt.NotificationData.NotificationType == NotificationType.HeroesShards)
            {
                int shardId = evt.NotificationData.ObjectId;
                // Updates an existing entry or adds a new one, so a repeated notification for the
                // same shard does not throw.
                if (_notifications.ContainsKey(shardId))
                {
                    _notifications[shardId] = true;
                }
                else
                {
                    _notifications.Add(shardId, true);
                }
                
                NotificationIcon.gameObject.SetActive(true);
            }
        }

        private void OnNotificationsRemoved(NotificationModel.OnNotificationsRemovedEvent evt)
        {
            foreach (var rawNotification in evt.Notifications)
            {
                if (rawNotification.NotificationType == NotificationType.HeroesShards)
                {
                    int shardId = rawNotification.ObjectId;
                    if (_notifications.ContainsKey(shardId))
                    {
                        _notifications[shardId] = false;
                    }
                }
            }
            
            // Visible cells are refreshed only while the parent screen is active, so markers
            // turned off above disappear immediately.
            if (_parent.IsActive)
            {
                ScrollView.RefreshCells();
            }

            // The tab icon is decided from the model rather than the dictionary, because the
            // dictionary keeps removed entries as false.
            if (GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.HeroesShards).Count == 0)
            {
                NotificationIcon.gameObject.SetActive(false);
            }
        }
        
        private void OnShardIconClicked(ShardIcon.OnClickedEvent evt)
        {
            if (!_parent.IsActive)
            {
                return;
            }
            
            // Popup.None marks icons placed by this tab's cells in OnUpdateCellEvent; clicks on
            // shard icons inside other popups are ignored.
            if (evt.ShardIcon.ParentPopup == Popup.None)
            {
                int id = evt.ShardIcon.GetShardData().def_id;
                NotificationData notificationData = GameContext.NotificationModelReadOnly.GetNotification(NotificationType.HeroesShards, id);
            
                if (notificationData != null)
                {
                    List<NotificationData> deleteList = new List<NotificationData>();
                    deleteList.Add(notificationData);
                    var deleteNotificationInput = new DeleteNotificationsInput
                    {
                        Notifications = deleteList
                    };
                
                    AddCommand(deleteNotificationInput);
                }

                // Opens the detail popup in editable mode, whether or not a notification was
                // found.
                Context.PopupModel.OpenPopup<ShardDetailBehaviour.OpenProperties>(Popup.ShardDetail, new ShardDetailBehaviour.OpenProperties()
                {
                    ShardData = evt.ShardIcon.GetShardData(),
                    ReadOnly = false,
                });
            }
        }

        private void OnShardChanged(ShardModel.OnShardChangedEvent evt)
        {
            if (!_parent.IsActive)
            {
                return;
            }
            
            FilterData();
            RefillCells();
        }

        private void FilterData()
        {
            // The filtered list is cleared and refilled in place, so the panel keeps using the
            // same list object.
            List<IShardDataReadOnly> tempData = _scrollPanel.GetAllData();
            List<IShardDataReadOnly> data = _scrollPanel.GetFilteredData();
            data.Clear();
            
            foreach (IShardDataReadOnly shardDataReadOnly in tempData)
            {
                // Example: a hero shard with amount 0 or a non-hero shard with amount 5 is
                // dropped; a hero shard with amount 2 is kept.
                if (shardDataReadOnly.GetAmount() > 0 && shardDataReadOnly.ShardType == ShardType.Hero)
                {
                    data.Add(shardDataReadOnly);
                }
            }
        }
        
        private void RefillCells()
        {
            _scrollPanel.RefillCells();

            bool showText = true;

            // The info text is decided from all data, not the filtered list: if only a non-hero
            // shard has amount 3, the text stays hidden while the filtered list is empty.
            var currentData = _scrollPanel.GetAllData();
            
            foreach (IShardDataReadOnly data in currentData)
            {
                if (data.GetAmount() > 0)
                {
                    showText = false;
                    break;
                }
            }
            
            ShardsInfoText.gameObject.SetActive(showText);
        }
    }
}
