/*
 * Shows the player's weapons in a recycled scroll list, filtered by weapon type and sorted with
 * the weapon model's SortByRarityLevel, alongside a capacity bar for weapon storage. A ScrollPanel
 * over the player's weapons is built on first activation. FilterData rebuilds its filtered list,
 * and SortData sorts it and refills the cells. OnUpdateCellEvent binds each icon and its badge
 * from a map keyed by weapon InstId. Level-ups, adds, removes, filter changes, clicks, unequip and
 * upgrade requests are acted on only while the parent is active, and are turned into commands or
 * popups. Capacity is redrawn on every change, but the weapon count is redrawn only on activation
 * and on add or remove.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DalleMex.Presentation
{
	public class WeaponsTabBehaviour : TabBehaviour
	{
		public FilterElement FilterElement;
		public LoopScrollRect ScrollView;
		public CapacityElement CapacityElement;
		public WeaponScrollModel WeaponScrollModel;
		public TextMeshProUGUI WeaponsInfoText;
		
		private WeaponType _filterType;
		
		private ScrollPanel<IWeaponDataReadOnly> _scrollPanel;
		/// <summary>
		/// Maps weapon InstId to whether an unseen notification exists; cleared entries stay in the
		/// map with false.
		/// </summary>
		private Dictionary<int, bool> _notifications;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			
			_filterType = WeaponType.None;
			
			_notifications = new Dictionary<int, bool>();
			List<NotificationData> list = GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Weapons, false);
			foreach (NotificationData notificationData in list)
			{
				_notifications.Add(notificationData.ObjectId, true);
			}
			
			// Capacity and current count are both drawn here, so the bar has values before the
			// first activation.
			DrawStorageCapacity();
			DrawStorageAmount();
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			
			EventAggregatorGame.Register<WeaponModel.OnWeaponLevelUpedEvent>(OnWeaponLevelUped);
			EventAggregatorGame.Register<WeaponModel.OnWeaponAddedEvent>(OnWeaponAdded);
			EventAggregatorGame.Register<WeaponModel.OnWeaponRemovedEvent>(OnWeaponRemoved);
			EventAggregatorGame.Register<WeaponModel.OnStorageCapacityChangedEvent>(OnStorageCapacityChanged);
			EventAggregatorGame.Register<NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
			EventAggregatorGame.Register<NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
			EventAggregator.Register<WeaponIcon.OnClickedEvent>(OnWeaponIconClicked);
			EventAggregator.Register<WeaponDetailBehaviour.OnUnequipEvent>(OnUnequipWeapon);
			EventAggregator.Register<StorageUpgradeBehaviour.OnUpgradeClickedEvent>(OnDoUpgrade);
			
			CapacityElement.PlusClickedEvent += OnUpgradeCapacityClicked;

			FilterElement.OnFilterEvent += OnFilterWeapons;
			WeaponScrollModel.UpdateCellEvent += OnUpdateCellEvent;
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			
			EventAggregatorGame.Unregister<WeaponModel.OnWeaponLevelUpedEvent>(OnWeaponLevelUped);
			EventAggregatorGame.Unregister<WeaponModel.OnWeaponAddedEvent>(OnWeaponAdded);
			EventAggregatorGame.Unregister<WeaponModel.OnWeaponRemovedEvent>(OnWeaponRemoved);
			EventAggregatorGame.Unregister<WeaponModel.OnStorageCapacityChangedEvent>(OnStorageCapacityChanged);
			EventAggregatorGame.Unregister<NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
			EventAggregatorGame.Unregister<NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
			EventAggregator.Unregister<WeaponIcon.OnClickedEvent>(OnWeaponIconClicked);
			EventAggregator.Unregister<WeaponDetailBehaviour.OnUnequipEvent>(OnUnequipWeapon);
			EventAggregator.Unregister<StorageUpgradeBehaviour.OnUpgradeClickedEvent>(OnDoUpgrade);
			
			CapacityElement.PlusClickedEvent -= OnUpgradeCapacityClicked;

			FilterElement.OnFilterEvent -= OnFilterWeapons;
			WeaponScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
		}

		
		private void OnWeaponLevelUped(WeaponModel.OnWeaponLevelUpedEvent evt)
		{
			if (!_parent.IsActive)
			{
				return;
			}

			SortData();
		}
		
		private void OnNotificationAdded(NotificationModel.OnNotificationAddedEvent evt)
		{
			// The flag is recorded even while inactive, but no cells are redrawn here, so a new
			// badge appears only when a cell is next bound.
			if (evt.NotificationData.NotificationType == NotificationType.Weapons)
			{
				int objectId = evt.NotificationData.ObjectId;
				if (_notifications.ContainsKey(objectId))
				{
					_notifications[objectId] = true;
				}
				else
				{
					_notifications.Add(objectId, true);
				}
			}
		}
		
		private void OnNotificationsRemoved(NotificationModel.OnNotificationsRemovedEvent evt)
		{
			foreach (NotificationData notificationData in evt.Notifications)
			{
				if (notificationData.NotificationType == NotificationType.Weapons)
				{
					int objectId = notificationData.ObjectId;
					if (_notifications.ContainsKey(objectId))
					{
						_notifications[objectId] = false;
					}
				}
			}
			// Cells are redrawn only while the parent is active, so cleared badges disappear.
			if (_parent.IsActive)
			{
				_scrollPanel.RefreshCells();
			}
		}
		
		private void OnUpdateCellEvent(Transform cell, int index)
		{
			WeaponIcon weaponIcon = cell.GetComponent<WeaponIcon>();

			IWeaponDataReadOnly weaponData = _scrollPanel.GetDataAtIndex(index);
			weaponIcon.SetWeaponData(weaponData, Popup.None, false);
			
			// Notifications here are matched by weapon instance id, not by a definition id.
			int objectId = weaponData.InstId;
			if (_notifications.ContainsKey(objectId) && _notifications[objectId])
			{
				weaponIcon.ShowNotification();
			}
		}
		

		public override void OnActivateParent()
		{
			base.OnActivateParent();
			
			// The panel is built lazily and reused; FilterData and SortData depend on it existing.
			if (_scrollPanel == null)
			{
				_scrollPanel = new ScrollPanel<IWeaponDataReadOnly>(true, true);
				_scrollPanel.ScrollView = ScrollView;
				_scrollPanel.MaxOnPage = 18;
				_scrollPanel.SetCustomData(GameContext.WeaponModelReadOnly.PlayerWeaponsReadOnly);
			}
			_scrollPanel.OnActivateParent();
		}

		public override void OnActivateParentCompleted()
		{
			base.OnActivateParentCompleted();
			_scrollPanel.OnActivateParentCompleted();
			// The count is redrawn on every activation, because add and remove events are skipped
			// while inactive.
			DrawStorageAmount();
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
			
			ResetFilter();
			FilterData();
			SortData();
		}
		
		public override void Hide()
		{
			if (IsActive)
			{
				// Leaving an active tab marks all current weapon notifications as seen with one
				// delete command.
				List<NotificationData> notifications = GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Weapons, false);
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
			_filterType = WeaponType.None;
			FilterElement.ResetFilter();
		}

		/* ### EVENTS BEGIN ### */
		private void OnUpgradeCapacityClicked()
		{
			// When an upgrade is possible, the popup gets the price, the upgrade amount and a flag
			// set once the hero count reaches capacity; for example, 30 heroes with capacity 30
			// sets ShowDescription1. Otherwise it opens in max-capacity state with no price.
			if (GameContext.WeaponModelReadOnly.CanUpgradeStorage())
			{
				List<Price> price = GameContext.WeaponModelReadOnly.GetPriceOfStorageUpgrade();
				int amount = GameContext.WeaponModelReadOnly.GetStorageUpgradeAmount();
				int capacity = GameContext.WeaponModelReadOnly.GetStorageCapacity();
				int heroesCount = GameContext.HeroModelReadOnly.GetCount();
				Context.PopupModel.OpenPopup(Popup.StorageUpgrade, new StorageUpgradeBehaviour.OpenProperties
				{
					Price = price,
					Amount = amount,
					StorageType = StorageType.Weapons,
					ShowDescription1 = heroesCount >= capacity
				});
			}
			else
			{
				Context.PopupModel.OpenPopup(Popup.StorageUpgrade, new StorageUpgradeBehaviour.OpenProperties
				{
					StorageType = StorageType.Weapons,
					ShowDescription1 = false,
					MaxCapacityReached = true
				});
			}
		}

		
		private void OnDoUpgrade(StorageUpgradeBehaviour.OnUpgradeClickedEvent evt)
		{
			if(!_parent.IsActive)
			{
				return;
			}

			// Only queues the command; the capacity bar is redrawn from OnStorageCapacityChanged.
			AddCommand(new UpgradeWeaponsStorageCommandInputData(), false);
		}

		private void OnStorageCapacityChanged(WeaponModel.OnStorageCapacityChangedEvent evt)
		{
			// Unlike the count, capacity is redrawn whether or not the parent is active.
			DrawStorageCapacity();
		}

		private void DrawStorageCapacity()
		{
			CapacityElement.SetCapacity(GameContext.WeaponModelReadOnly.GetStorageCapacity());
		}

		private void DrawStorageAmount()
		{
			CapacityElement.SetCurrentAmount(GameContext.WeaponModelReadOnly.GetCount());
		}

		private void OnWeaponAdded(WeaponModel.OnWeaponAddedEvent evt)
		{
			if (_parent.IsActive)
			{
				DrawStorageAmount();
				FilterData();
				SortData();
			}
		}

		private void OnWeaponRemoved(WeaponModel.OnWeaponRemovedEvent evt)
		{
			if (_parent.IsActive)
			{
				DrawStorageAmount();
				FilterData();
				SortData();
			}
		}

		private void OnUnequipWeapon(WeaponDetailBehaviour.OnUnequipEvent evt)
		{
			if(!_parent.IsActive)
			{
				return;
			}

			// The command names the hero holding the weapon, taken from EquippedBy, rather than
			// the weapon itself.
			AddCommand(new UnEquipWeaponCommandInputData
			{
				HeroInstId = evt.WeaponData.EquippedBy()
			},false);
		}
		
		private void OnWeaponIconClicked(WeaponIcon.OnClickedEvent evt)
		{
			if(!_parent.IsActive)
			{
				return;
			}

			if (evt.WeaponIcon.ParentPopup == Popup.None)
			{
				// The weapon is looked up again from the model by the icon's instance id, and that
				// data goes to the popup.
				IWeaponDataReadOnly weaponData = GameContext.WeaponModelReadOnly.GetWeapon(evt.WeaponIcon.GetWeaponInstId());

				int instId = weaponData.InstId;
				NotificationData notification = GameContext.NotificationModelReadOnly.GetNotification(NotificationType.Weapons, instId, false);
				// Any pending notification for this weapon is deleted before the detail popup
				// opens from storage.
				if (notification != null)
				{
					List<NotificationData> notifications = new List<NotificationData>();
					notifications.Add(notification);
					AddCommand(new DeleteNotificationsInput
						{Notifications = notifications}, false);
				}
				
				Context.PopupModel.OpenPopup(Popup.WeaponDetail, new WeaponDetailBehaviour.OpenProperties
				{
					WeaponData = weaponData,
					State = WeaponDetailBehaviour.State.FromStorage,
					ReadOnly = false
				});
			}
		}

		private void OnFilterWeapons(FilterButtonElement filterButtonElement, bool isOn)
		{
			if (!_parent.IsActive)
			{
				return;
			}
			
			// Turning a button off shows all types; turning one on takes the type from that
			// WeaponsFilterButtonBehaviour.
			if (isOn == false)
			{
				_filterType = WeaponType.None;
			}
			else
			{
				WeaponsFilterButtonBehaviour behaviour = filterButtonElement as WeaponsFilterButtonBehaviour;
				_filterType = behaviour.WeaponType;
			}

			FilterData();
			SortData();
		}
		/* ### EVENTS END ### */

		
		private void FilterData()
		{
			List<IWeaponDataReadOnly> allData = _scrollPanel.GetAllData();
			List<IWeaponDataReadOnly> filteredData = _scrollPanel.GetFilteredData();
			filteredData.Clear();
			foreach (var item in allData)
			{
				// There is no amount check here; WeaponType.None lets every weapon through.
				if (_filterType == WeaponType.None || _filterType == item.GetWeaponType())
				{
					filteredData.Add(item);
				}
			}
		}

		private void SortData()
		{
			_scrollPanel.Sort(GameContext.WeaponModelReadOnly.SortByRarityLevel);
			_scrollPanel.RefillCells();
			
			// The info text depends on the full weapon list, not the filtered one, so an empty
			// filter result alone does not show it.
			WeaponsInfoText.gameObject.SetActive(_scrollPanel.GetAllData().Count == 0);
		}
	}
}
