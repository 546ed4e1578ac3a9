/*
 * Defines the serializable notification records and the "notifications" envelope, plus
 * NotificationsSessionModel, which holds the current list and edits entries in place. Entries are
 * matched by type name and object id. Removal only sets Seen, so the list keeps every notification
 * ever added.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class NotificationSessionData
    {
        /// <summary>
        /// Enum name of the NotificationType; Find compares it against notificationType.ToString().
        /// </summary>
        public string NotificationType;

        public int ObjectId;

        /// <summary>
        /// False means unread; RemoveNotification sets it to true and UpdateNotification sets it
        /// back to false.
        /// </summary>
        public bool Seen;
    }

    [Serializable]
    public class NotificationsSessionData : ISessionData
    {
        public List<NotificationSessionData> Notifications;

        public NotificationsSessionData()
        {
            Notifications = new List<NotificationSessionData>();
        }
    }

    [Serializable]
    public class NotificationsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "notifications";

        public NotificationsSessionData Data;

        public NotificationsEnvelope()
        {
            Data = new NotificationsSessionData();
        }

        public override string Key => Id;

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // as yields null for any other data type.
            Data = sessionData as NotificationsSessionData;
        }
    }

    public class NotificationsSessionModel : ISessionModel
    {
        private NotificationsSessionData _sessionData;

        public NotificationsSessionModel()
        {
            _sessionData = new NotificationsSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            // The direct cast throws InvalidCastException for other data types.
            _sessionData = (NotificationsSessionData) sessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public NotificationsSessionData GetData()
        {
            // Returns the live object, so callers share the same list and see changes made here.
            return _sessionData;
        }

        public void Reset()
        {
            _sessionData = new NotificationsSessionData();
        }

        public void AddNotification(NotificationSessionData notificationSessionData)
        {
            // No duplicate check here; NotificationModel.AddNotification looks for an existing
            // entry first.
            _sessionData.Notifications.Add(notificationSessionData);
        }

        public void UpdateNotification(NotificationType notificationType, int objectId)
        {
            NotificationSessionData notificationSessionData = Find(notificationType, objectId);
            // An unknown type and id pair is silently ignored.
            if (notificationSessionData != null)
            {
                notificationSessionData.Seen = false;
            }
        }

        public void RemoveNotification(NotificationType notificationType, int objectId)
        {
            NotificationSessionData notificationSessionData = Find(notificationType, objectId);
            if (notificationSessionData != null)
            {
                // Marks the entry seen instead of deleting it.
                notificationSessionData.Seen = true;
            }
        }
        
        private NotificationSessionData Find(NotificationType notificationType, int objectId)
        {
            // Linear scan that returns the first match, or null.
            foreach (NotificationSessionData notificationSessionData in _sessionData.Notifications)
            {
                if (notificationSessionData.NotificationType == notificationType.ToString() &&
                    notificationSessionData.ObjectId == objectId)
                {
                    return notificationSessionData;
                }
            }

            return null;
        }
    }
}
