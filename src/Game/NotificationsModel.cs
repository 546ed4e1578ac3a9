/*
 * Tracks player notifications for new weapons, heroes, items and completed hero shards, and
 * mirrors them to a local JSON file. NotificationModel listens to inventory events, creating a
 * notification for each new object and marking it seen when the object goes away. Entries are
 * never deleted, so the Seen flag doubles as the removed state. Each NotificationData wrapper
 * reads its id and Seen flag through the same NotificationSessionData object held by
 * NotificationsSessionModel, so flag changes show up at once. Every change rewrites the whole file
 * and raises an added or removed event.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using System.Collections.Generic;
using DalleMex.FightCore;
using UnityEngine;

namespace DalleMex.Game
{
    /// <summary>
    /// Model class containing notification data.
    /// </summary>
    public class NotificationData : INotificationDataReadOnly
    {
        /// <summary>
        /// Shared with the session model's list, so Seen read through this wrapper reflects
        /// UpdateNotification and RemoveNotification calls.
        /// </summary>
        private NotificationSessionData _session;

        public NotificationData()
        {
            
        }

        public void SetSession(NotificationSessionData session)
        {
            _session = session;
            // The stored type string is parsed to the enum once here; a later change to the stored
            // string is not picked up.
            NotificationType = FightUtils.ToEnum<NotificationType>(_session.NotificationType);
        }
        
        /// <summary>
        /// Returns notification type.
        /// </summary>
        /// <value>The notification type.</value>
        public NotificationType NotificationType { get; private set; }
        
        /// <summary>
        /// Returns object id - weapon or hero instance id.
        /// </summary>
        /// <value>The object id.</value>
        public int ObjectId => _session.ObjectId;

        /// <summary>
        /// Returns notification as seen
        /// </summary>
        /// <returns></returns>
        public bool Seen => _session.Seen;
    }

    /// <summary>
    /// Model for player notifications
    /// </summary>
    public class NotificationModel : GameModel, INotificationModel
    {
        /// <summary>
        /// Raised for newly created notifications and for seen ones revived by withUpdate.
        /// </summary>
        public struct OnNotificationAddedEvent : IEvent
        {
            public NotificationData NotificationData;
        }

        /// <summary>
        /// NotificationType is the type of the affected entries; for RemoveNotifications it is the
        /// type of the last item in the list.
        /// </summary>
        public struct OnNotificationsRemovedEvent : IEvent
        {
            public List<NotificationData> Notifications;

            public NotificationType NotificationType;
        };

        private readonly NotificationsSessionModel _notificationsSessionModel;

        /// <summary>
        /// Reads and writes notifications.json, which mirrors the session data.
        /// </summary>
        private readonly ILocalStore _localStore;

        public NotificationModel(GameContext gameContext, ILocalStore localStore) : base(gameContext)
        {
            _localStore = localStore;
            
            PlayerNotifications = new List<NotificationData>();

            _progressModelEnvelope = new NotificationsEnvelope();
            gameContext.RegisterEnvelope(NotificationsEnvelope.Id, typeof(NotificationsEnvelope));

            _notificationsSessionModel = new NotificationsSessionModel();
            gameContext.RegisterSessionModel(NotificationsEnvelope.Id, _notificationsSessionModel);
        }
        
        /// <summary>
        /// Wrappers for every notification loaded or added, seen or not, in insertion order.
        /// </summary>
        private List<NotificationData> PlayerNotifications { get; }
        
        public override void LoadSessionData()
        {
            // Cleared first so that reloading does not duplicate wrappers.
            PlayerNotifications.Clear();

            // A non-empty local file replaces whatever data the session model held before wrappers
            // are built.
            LoadFromLocalStore();
            
            NotificationsSessionData notificationsSessionData = _notificationsSessionModel.GetData();
            
            foreach (NotificationSessionData notificationSessionData in notificationsSessionData.Notifications)
            {
                NotificationData notification = new NotificationData();
                notification.SetSession(notificationSessionData);
                PlayerNotifications.Add(notification);
            }
        }

        /// <summary>
        /// Each handler registered here must be removed in UnregisterEvents with the same method
        /// reference.
        /// </summary>
        public override void RegisterEvents()
        {
            EventAggregator.Register<WeaponModel.OnWeaponAddedEvent>(OnWeaponAdded);
            EventAggregator.Register<WeaponModel.OnWeaponRemovedEvent>(OnWeaponRemoved);
            EventAggregator.Register<ItemModel.OnItemChangedEvent>(OnItemChanged);
            EventAggregator.Register<HeroModel.OnHeroAddedEvent>(OnHeroAdded);
            EventAggregator.Register<HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);
            EventAggregator.Register<ShardModel.OnShardChangedEvent>(OnShardChanged);
        }

        public override void UnregisterEvents()
        {
            EventAggregator.Unregister<WeaponModel.OnWeaponAddedEvent>(OnWeaponAdded);
            EventAggregator.Unregister<WeaponModel.OnWeaponRemovedEvent>(OnWeaponRemoved);
            EventAggregator.Unregister<ItemModel.OnItemChangedEvent>(OnItemChanged);
            EventAggregator.Unregister<HeroModel.OnHeroAddedEvent>(OnHeroAdded);
            EventAggregator.Unregister<HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);
            EventAggregator.Unregister<ShardModel.OnShardChangedEvent>(OnShardChanged);
        }

        void OnWeaponAdded(WeaponModel.OnWeaponAddedEvent evt)
        {
            AddNotification(NotificationType.Weapons, evt.WeaponData.InstId);
        }

        void OnWeaponRemoved(WeaponModel.OnWeaponRemovedEvent evt)
        {
            RemoveNotification(NotificationType.Weapons, evt.WeaponData.InstId);
        }

        void OnHeroAdded(HeroModel.OnHeroAddedEvent evt)
        {
            AddNotification(NotificationType.Heroes, evt.HeroData.InstId);
        }

        void OnHeroRemoved(HeroModel.OnHeroRemovedEvent evt)
        {
            RemoveNotification(NotificationType.Heroes, evt.HeroData.InstId);
        }

        void OnItemChanged(ItemModel.OnItemChangedEvent evt)
        {
            // A remaining amount of zero marks the item notification seen; otherwise a
            // notification is added only if this item never had one, so restocking an item already
            // notified about stays silent.
            if (_gameContext.ItemModel.GetItemsById(evt.itemData.def_id).GetAmount() == 0)
            {
                RemoveNotification(NotificationType.Items, evt.itemData.def_id);
            }
            else
            {   
                if (!_gameContext.NotificationModel.WasNotification(NotificationType.Items, evt.itemData.def_id))
                {
                    AddNotification(NotificationType.Items, evt.itemData.def_id);
                }
            }

        }

        void OnShardChanged(ShardModel.OnShardChangedEvent evt)
        {
            ShardDefData shardDef = _gameContext.DefinitionsModel.ShardsDefModel.GetDefinition(evt.shardData.DefId, false);
            
            // Notifies only when the amount crosses the definition's threshold. Example: with a
            // threshold of 10, going from 8 to 10 adds one, 10 to 12 adds nothing, and dropping to
            // 9 marks it seen.
            if (evt.beforeAmount < shardDef.amount && evt.shardData.GetAmount() >= shardDef.amount) {
                AddNotification(NotificationType.HeroesShards, evt.shardData.Definition.def_id);
            }
            
            if (evt.shardData.GetAmount() < shardDef.amount) {
                RemoveNotification(NotificationType.HeroesShards, evt.shardData.Definition.def_id);
            }
        }
        
        /// <summary>
        /// Resets the notificaton model
        /// </summary>
        public void Reset()
        {
            // Only the session data and the file are reset; PlayerNotifications keeps its wrappers
            // until LoadSessionData runs again.
            _notificationsSessionModel.Reset();
            SaveToLocalStore();
        }

        /// <summary>
        /// Adds notification of given type and instance id to currently available notifications.
        /// </summary>
        /// <param name="notificationType">Notification type.</param>
        /// <param name="objectId">Object id - hero or weapon instance id.</param>
        /// <param name="withUpdate">Marks an already seen notification as unseen again.</param>
        public void AddNotification(NotificationType notificationType, int objectId, bool withUpdate = false)
        {
            // An unseen notification for this object already exists, so nothing changes and no
            // event fires.
            NotificationData notification = GetNotification(notificationType, objectId);
            if (notification != null)
            {
                Log.Debug("notifications duplicita: " + notificationType + "object" + objectId);
                return;
            }
            
            // A seen entry is reused rather than duplicated; withUpdate flips it back to unseen
            // and announces it again.
            notification = GetNotification(notificationType, objectId, true);
            if (notification != null)
            {
                if (withUpdate)
                {
                    _notificationsSessionModel.UpdateNotification(notificationType, objectId);
                    SaveToLocalStore();
                }
                else
                {
                    Log.Debug("notifications duplicita: " + notificationType + "object" + objectId);
                    return;
                }
            }
            else
            {
                // With no entry at all, a new unseen one goes into both the wrapper list and the
                // session data, which share the same session object.
                NotificationSessionData notificationSessionData = new NotificationSessionData();
                notificationSessionData.NotificationType = notificationType.ToString();
                notificationSessionData.ObjectId = objectId;

                NotificationData notificationData = new NotificationData();
                notificationData.SetSession(notificationSessionData);
                
                PlayerNotifications.Add(notificationData);
                _notificationsSessionModel.AddNotification(notificationSessionData);

                SaveToLocalStore();

                notification = notificationData;
            }

            // Reached for new and revived entries only; the early returns skip it.
            EventAggregator.Trigger(new OnNotificationAddedEvent {NotificationData = notification});
        }

        /// <summary>
        /// Returns notification matching the provided type and instance id or null.
        /// </summary>
        /// <returns>Notification data</returns>
        /// <param name="notificationType">Notification type.</param>
        /// <param name="objectId">Object id - weapon or hero instance id.</param>
        /// <param name="Seen"></param>
        public NotificationData GetNotification(NotificationType notificationType, int objectId, bool Seen = false)
        {
            NotificationData result = null;
            foreach (NotificationData notificationData in PlayerNotifications)
            {
                // Seen must match exactly, so the default finds only unseen entries, and the first
                // match in insertion order wins.
                if (notificationData.NotificationType == notificationType && notificationData.ObjectId == objectId && notificationData.Seen == Seen)
                {
                    result = notificationData;
                    break;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Returns true if was notification in history
        /// </summary>
        /// <param name="notificationType"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public bool WasNotification(NotificationType notificationType, int objectId)
        {
            // Ignores Seen, so it reports any notification ever recorded for the object.
            foreach (NotificationData notificationData in PlayerNotifications)
            {
                if (notificationData.NotificationType == notificationType && notificationData.ObjectId == objectId)
                {
                    return true;
                }
            }
            
            return false;
        }

        public List<NotificationData> GetNotifications(NotificationType notificationType, bool Seen = false)
        {
            List<NotificationData> notifications = new List<NotificationData>();
            foreach (NotificationData notificationData in PlayerNotifications)
            {
                // With the default Seen of false this returns the unread notifications of one
                // type.
                if (notificationData.NotificationType == notificationType && notificationData.Seen == Seen)
                {
                    notifications.Add(notificationData);
                }
            }
            
            return notifications;
        }

        /// <summary>
        /// Removes notification given by its type and instance id from currently available notifications.
        /// </summary>
        /// <param name="notificationType">Notification type.</param>
        /// <param name="objectId">Object id - weapon or hero instance id.</param>
        public void RemoveNotification(NotificationType notificationType, int objectId)
        {
            // Only an unseen entry is affected, and it is marked seen rather than deleted, so
            // WasNotification still finds it.
            NotificationData notification = GetNotification(notificationType, objectId);
            if (notification != null)
            {
                _notificationsSessionModel.RemoveNotification(notification.NotificationType, notification.ObjectId);
                SaveToLocalStore();

                List<NotificationData> notifications = new List<NotificationData>();
                notifications.Add(notification);
                EventAggregator.Trigger(new OnNotificationsRemovedEvent
                {
                    Notifications = notifications,
                    NotificationType = notificationType
                });
            }
        }
        
        /// <summary>
        /// Removes notification given by its type and instance id from currently available notifications.
        /// </summary>
        /// <param name="notifications"></param>
        public void RemoveNotifications(List<NotificationData> notifications)
        {
            // Stays Unknown for an empty list, and the event still fires.
            NotificationType notificationType = NotificationType.Unknown;
            foreach (NotificationData notification in notifications)
            {
                notificationType = notification.NotificationType;
                // Each entry is marked seen in the session model, and the file is rewritten after
                // every one.
                _notificationsSessionModel.RemoveNotification(notification.NotificationType, notification.ObjectId);
                SaveToLocalStore();
            }
            
            EventAggregator.Trigger(new OnNotificationsRemovedEvent
            {
                Notifications = notifications,
                NotificationType = notificationType
            });
        }

        public void LoadFromLocalStore()
        {
            // An empty or null result leaves the current session data in place.
            string notificationsTxt = _localStore.LoadJson("notifications.json");
            if (!string.IsNullOrEmpty(notificationsTxt))
            {
                // JsonUtility fills the public fields of the [Serializable] data classes.
                NotificationsSessionData notificationsSessionData = JsonUtility.FromJson<NotificationsSessionData>(notificationsTxt);
                _notificationsSessionModel.Load(notificationsSessionData);
            }
        }

        public void SaveToLocalStore()
        {
            // Writes the full current session data, seen entries included.
            NotificationsSessionData notificationsSessionData = _notificationsSessionModel.ExportData() as NotificationsSessionData;
            string notificationsTxt = JsonUtility.ToJson(notificationsSessionData);
            _localStore.SaveTxt("notifications.json", notificationsTxt);
        }
    }
}
