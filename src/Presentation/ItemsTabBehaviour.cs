/*
 * Shows the player's items in a recycled scroll list, filtered by item type and sorted with the
 * item model's SortByLevel, and tracks unseen item notifications. A ScrollPanel over the player's
 * items is built on first OnActivateParent. Show resets the filter, FilterData rebuilds the
 * panel's filtered list, and SortData sorts it and refills the cells. Each cell is bound in
 * OnUpdateCellEvent, which draws its badge from the _notifications map. Item changes, filter
 * changes and icon clicks are ignored while the parent is inactive, and hiding an active tab
 * deletes every remaining item notification.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class ItemsTabBehaviour : TabBehaviour
	{
		public Image NotificationIcon;
		public ItemScrollModel ItemScrollModel;
		public FilterElement FilterElement;
		public TextMeshProUGUI ItemsInfoText;

		private ItemType _filterType;
		
		public LoopScrollRect ScrollView;
		private ScrollPanel<IItemDataReadOnly> _scrollPanel;
		/// <summary>
		/// Keyed by item def_id; true means an unseen notification whose badge should show. Removed
		/// notifications are set to false rather than deleted, so a key can stay in the map with a
		/// false value.
		/// </summary>
		private Dictionary<int, bool> _notifications;

		/// <summary>
		/// Set once OnGameContextReady has filled the notification map; until then OnActivateParent
		/// hides the tab's notification icon.
		/// </summary>
		private bool _initialized;
		
		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			
			_filterType = ItemType.None;
			
			_notifications = new Dictionary<int, bool>();
			// Seeds the map with the item notifications present at start; Dictionary.Add throws if
			// two of them share an ObjectId.
			List<NotificationData> list = GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Items, false);
			foreach (NotificationData notificationData in list)
			{
				_notifications.Add(notificationData.ObjectId, true);
			}

			NotificationIcon.gameObject.SetActive(list.Count > 0);
			
			_initialized = true;

		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			
			EventAggregatorGame.Register<ItemModel.OnItemChangedEvent>(OnItemChanged);
			EventAggregatorGame.Register<NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
			EventAggregatorGame.Register<NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
			EventAggregator.Register<ItemIcon.OnClickedEvent>(OnItemIconClicked);
			
			FilterElement.OnFilterEvent += OnFilterItems;
			ItemScrollModel.UpdateCellEvent += OnUpdateCellEvent;
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			
			EventAggregatorGame.Unregister<ItemModel.OnItemChangedEvent>(OnItemChanged);
			EventAggregatorGame.Unregister<NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
			EventAggregatorGame.Unregister<NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
			EventAggregator.Unregister<ItemIcon.OnClickedEvent>(OnItemIconClicked);
			
			FilterElement.OnFilterEvent -= OnFilterItems;
			ItemScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
		}
		
		private void OnUpdateCellEvent(Transform cell, int index)
		{
			ItemSlot itemIcon = cell.GetComponent<ItemSlot>();

			// The panel supplies the data for the cell the scroll view is binding at this index.
			IItemDataReadOnly itemData = _scrollPanel.GetDataAtIndex(index);

			itemIcon.SetItemData(itemData, Popup.None);
			
			int objectId = itemData.def_id;
			// ShowNotification is called only for flagged entries; missing keys and entries
			// cleared by OnNotificationsRemoved do not call it.
			if (_notifications.ContainsKey(objectId) && _notifications[objectId])
			{
				itemIcon.ShowNotification();
			}
			itemIcon.GetComponent<Button>().interactable = true;
		}

		private void OnNotificationAdded(NotificationModel.OnNotificationAddedEvent evt)
		{
			if (evt.NotificationData.NotificationType == NotificationType.Items)
			{
				int objectId = evt.NotificationData.ObjectId;
				// An id cleared earlier is flipped back to true instead of being added as a second
				// key.
				if (_notifications.ContainsKey(objectId))
				{
					_notifications[objectId] = true;
				}
				else
				{
					_notifications.Add(objectId, true);
				}

				NotificationIcon.gameObject.SetActive(true);
			}
		}
		
		private void OnNotificationsRemoved(NotificationModel.OnNotificationsRemovedEvent evt)
		{
			foreach (NotificationData notificationData in evt.Notifications)
			{
				if (notificationData.NotificationType == NotificationType.Items)
				{
					int objectId = notificationData.ObjectId;
					if (_notifications.ContainsKey(objectId))
					{
						// Only ids already in the map are cleared; ids never seen here are
						// ignored.
						_notifications[objectId] = false;
					}
				}
			}
			// Cells are redrawn only while visible, so cleared badges stop showing; when inactive,
			// the next refill uses the updated flags.
			if (_parent.IsActive)
			{
				_scrollPanel.RefreshCells();
			}

			// The header icon asks the model rather than the map, so it stays on while any item
			// notification remains, even ones not in this event.
			if (GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Items, false).Count == 0)
			{
				NotificationIcon.gameObject.SetActive(false);
			}
		}

		public override void OnActivateParent()
		{
			if (!_initialized)
			{
				NotificationIcon.gameObject.SetActive(false);
			}

			// The panel is built lazily and reused afterwards; FilterData and SortData dereference
			// it, so they rely on this having run first.
			if (_scrollPanel == null)
			{
				_scrollPanel = new ScrollPanel<IItemDataReadOnly>(true, true);
				_scrollPanel.ScrollView = ScrollView;
				_scrollPanel.MaxOnPage = 18;
				_scrollPanel.SetCustomData(GameContext.ItemModelReadOnly.PlayerItemsReadOnly);
			}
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
			if (_scrollPanel == null)
			{
				return;
			}
			
			_scrollPanel.OnDeactivateParent();
		}
		public override void Show()
		{
			base.Show();
			
			// Every Show starts with no type filter, then rebuilds and sorts the visible list.
			ResetFilter();
			FilterData();
			SortData();
		}
		
		public override void Hide()
		{
			if (IsActive)
			{
				// Leaving an active tab marks all current item notifications as seen, through one
				// delete command for all of them.
				List<NotificationData> notifications = GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Items, false);
				if (notifications.Count > 0)
				{
					AddCommand(new DeleteNotificationsInput
						{Notifications = notifications}, false);
				}
			}
			base.Hide();
		}
		
		private void ResetFilter()
		{
			_filterType = ItemType.None;
			FilterElement.ResetFilter();
		}

		private void FilterData()
		{
			List<IItemDataReadOnly> allData = _scrollPanel.GetAllData();
			List<IItemDataReadOnly> filteredData = _scrollPanel.GetFilteredData();
			// The list the panel returned is cleared and refilled in place rather than replaced.
			filteredData.Clear();
			foreach (var item in allData)
			{
				// Items with an amount of zero or below are always dropped; with ItemType.None
				// every remaining type passes. For example, with one type selected and items of
				// that type with amounts 0, 2 and 5, only the two with 2 and 5 are kept.
				if (item.GetAmount() > 0)
				{
					if (_filterType == ItemType.None || _filterType == item.GetItemType())
					{
						filteredData.Add(item);
					}
				}
			}
		}

		/* ### EVENTS BEGIN ### */
		private void OnFilterItems(FilterButtonElement filterButtonElement, bool isOn)
		{
			if (!_parent.IsActive)
			{
				return;
			}
			
			// Turning a button off clears the type filter and shows all types; turning one on
			// takes the type from that ItemsFilterButtonBehaviour.
			if (isOn == false)
			{
				_filterType = ItemType.None;
			}
			else
			{
				ItemsFilterButtonBehaviour behaviour = filterButtonElement as ItemsFilterButtonBehaviour;
				_filterType = behaviour.ItemType;
			}

			FilterData();
			SortData();
		}
		
		private void OnItemChanged(ItemModel.OnItemChangedEvent evt)
		{
			if (!_parent.IsActive)
			{
				return;
			}
			
			FilterData();
			SortData();
		}

		private void OnItemIconClicked(ItemIcon.OnClickedEvent evt)
		{
			if (!_parent.IsActive)
			{
				return;
			}

			// Only icons with no parent popup, such as the slots bound in OnUpdateCellEvent, are
			// handled; clicks from icons inside popups are ignored.
			if (evt.ItemIcon.ParentPopup == Popup.None)
			{
				int objectId = evt.ItemData.def_id;
				NotificationData notification = GameContext.NotificationModelReadOnly.GetNotification(NotificationType.Items, objectId, false);
				// Any pending notification for this item is deleted before the detail popup opens
				// in sell state.
				if (notification != null)
				{
					List<NotificationData> notifications = new List<NotificationData>();
					notifications.Add(notification);
					AddCommand(new DeleteNotificationsInput
						{Notifications = notifications}, false);
				}
				
				Context.PopupModel.OpenPopup(Popup.ItemDetail, new ItemDetailBehaviour.OpenProperties
				{
					ItemData = evt.ItemData,
					State = ItemDetailBehaviour.State.Sell,
					ReadOnly = false
				});
			}
		}
		
		/* ### EVENTS END ### */

		private void SortData()
		{
			// The panel is sorted first and then refilled, so the cells are bound again in the new
			// order.
			_scrollPanel.Sort(GameContext.ItemModelReadOnly.SortByLevel);
			_scrollPanel.RefillCells();

			// The flag stays true only when no item in the whole list, regardless of the filter,
			// has an amount above zero; only then is the info text shown.
			bool onSomeItemExists = true;
			List<IItemDataReadOnly> data = _scrollPanel.GetAllData();
			foreach (IItemDataReadOnly itemDataReadOnly in data)
			{
				if (itemDataReadOnly.GetAmount() > 0)
				{
					onSomeItemExists = false;
					break;
				}
			}
			
			ItemsInfoText.gameObject.SetActive(onSomeItemExists);
		}
	}
}
