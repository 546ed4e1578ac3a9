/*
 * Fetches unclaimed payments from "v1/query/payments-unclaimed" and publishes them as a
 * PaymentsObtainedEvent, sending an empty list when parsing fails. JsonUtility matches keys to
 * field names exactly, so these capitalized fields need response keys spelled Id, ReferenceId,
 * Data and Success.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class PaymentBackendData
    {
        public int Id;
        public string ReferenceId;
    }

    [Serializable]
    public class PaymentsRequestData
    {
        public List<PaymentBackendData> Data;
        public bool Success;
    }

    public class PaymentsGetRequest : BackendRequest
    {
        public override void SendGetRequest(int id = 0)
        {
            _backend.SendApiGetRequest("v1/query/payments-unclaimed", ResponseCallback);
        }

        private void ResponseCallback(object sender, Libraries.Backend.RequestRespondedEventArgs e)
        {
            try
            {
                var result = JsonUtility.FromJson<PaymentsRequestData>(e.ResponseData);
                _eventAggregator.Trigger(new PaymentsObtainedEvent() { Payments = result.Data });
            }
            catch
            {
                // Any exception in the try block ends here. The warning is logged and listeners
                // still receive an event, with no payments in it.
                Log.Warning("load unclaimed payments from backend failed");
                _eventAggregator.Trigger(new PaymentsObtainedEvent() { Payments = new List<PaymentBackendData>() });
            }
        }

        public struct PaymentsObtainedEvent : IEvent
        {
            public List<PaymentBackendData> Payments;
        }
    }
}
