namespace DalleMex.Game
{
	public interface INotificationDataReadOnly
	{
		NotificationType NotificationType { get; }

		/// <summary>
		/// Weapon or hero instance id, or the id of the object of the notification.
		/// </summary>
		int ObjectId { get; }

		bool Seen { get; }
	}
}
