using System;
using UnityEngine;
using UnityEngine.Networking;

namespace DalleMex.Libraries.Payments
{
    /// <summary>
    /// Custom settings of payments. Set theese prior initializing Payments.
    /// </summary>
    public class PaymentsConfig
    {
        /// <summary>
        /// endpoint for purchase validation
        /// </summary>
        public string ApiUrl = string.Empty;
        /// <summary>
        /// Set the mobile store where you want to make a purchase
        /// </summary>
        public Store TargetStore;
        /// <summary>
        /// Maximal number of retries to validate a purchase
        /// </summary>
        public int MaxRetryCount;
        /// <summary>
        /// Time before retry
        /// </summary>
        public float RetryWaitSeconds;
    }

    /// <summary>
    /// Arguments for EventHandler PurchaseCreatedEvent
    /// </summary>
    public class PurchaseCreatedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Result of purchase creation
        /// </summary>
        public CreateMessage CreateMessage;
    }

    /// <summary>
    /// Arguments for EventHandler PurchaseVerifiedEvent
    /// </summary>
    public class PurchaseVerifiedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Result of purchase verification
        /// </summary>
        public Message VerifyMessage;
    }

    /// <summary>
    /// Arguments for EventHandler ErrorOccuredEvent
    /// </summary>
    public class PurchaseFailedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Returns a message with error about failed purchase validation. Or unknown.
        /// </summary>
        public string Message;
    }
}
