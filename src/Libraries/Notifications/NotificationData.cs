namespace DalleMex.Libraries.Notifications
{
    /// <summary>
    /// <para>Used in the implementation of the Notification class, do not use it.</para>
    /// </summary>
    public class NotificationData
    {
        #region FIELDS

        /// <summary>
        /// Every field starts null, and ScheduledTime starts at zero, until filled.
        /// </summary>
        public string UniqueId;
        public string NotificationId;
        public string CollapseKey;
        public string AdditionalData;
        public string Message;
        public int ScheduledTime;

        #endregion
    }
}
