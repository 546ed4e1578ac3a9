using UnityEngine;

namespace DalleMex.Libraries.Notifications
{
    /// <summary>
    /// <para>Used in the implementation of the Notification class, do not use it.</para>
    /// </summary>
    public class NotificationsListener : MonoBehaviour
    {
    }
}
