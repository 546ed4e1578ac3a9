/*
 * Notification queries by NotificationType and object id; Seen defaults to false for both getters.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
	public interface INotificationModel
	{
		List<NotificationData> GetNotifications(NotificationType notificationType, bool Seen = false);

		NotificationData GetNotification(NotificationType notificationType, int objectId, bool Seen = false);

		bool WasNotification(NotificationType notificationType, int objectId);
	}
}
