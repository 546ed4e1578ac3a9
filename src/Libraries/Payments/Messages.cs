/*
 * Defines the serializable request bodies for purchase create and verify calls, plus the store
 * payload shapes read from receipt JSON. Each verify constructor parses its payload with
 * JsonUtility and copies the fields it needs. The base Message fields are left for the caller to
 * fill.
 */
using System;

namespace DalleMex.Libraries.Payments
{
    #region Messaging to dallemex API

    [Serializable]
    public class TransactionDataAmazon
    {
        public string marketplace;
        public string amazon_user_id; // Can be empty on sandbox environment
        public string receipt_id;
    }

    [Serializable]
    public class AmazonVerifyMessage : Message
    {
        public TransactionDataAmazon data;

        // receiptId, userId, isSandbox
        public AmazonVerifyMessage(string payload)
        {
            message_type = "verify";
            payment_system = "AMZ2";
            data = new TransactionDataAmazon();
            // JsonUtility matches fields by name, so receiptId and userId must appear under these
            // names in the payload, and absent keys stay null. isSandbox is parsed but not copied,
            // and marketplace is left unset.
            var amazonPayload = UnityEngine.JsonUtility.FromJson<AmazonPayload>(payload);
            data.receipt_id = amazonPayload.receiptId;
            data.amazon_user_id = amazonPayload.userId;
        }
    }

    [Serializable]
    public class CreateMessage : Message
    {
        public string reference_id;

        public CreateMessage()
        {
            // payment_system is not set for create messages.
            message_type = "create";
        }
    }

    [Serializable]
    public class TransactionDataAndroid
    {
        public string original_data;
        public string signature;
    }

    [Serializable]
    public class GoogleVerifyMessage : Message
    {
        public TransactionDataAndroid data;

        public GoogleVerifyMessage(string payload)
        {
            message_type = "verify";
            payment_system = "GP";
            data = new TransactionDataAndroid();
            var androidPayload = UnityEngine.JsonUtility.FromJson<AndroidPayload>(payload);
            data.signature = androidPayload.signature;
            // The raw purchase JSON goes out unchanged as original_data, next to its signature.
            data.original_data = androidPayload.json;
        }
    }

    [Serializable]
    public class Message
    {
        public string player_id;
        public string payment_system; // AMZ2, GP
        public string message_type; // create, verify
        public string store_id; //product_id
        public string amount; // 19.99
        public string currency; // USD
    }

    #endregion

    #region Unity payload
#pragma warning disable CS1591

    [Serializable]
    public class AmazonPayload
    {
        public string receiptId;
        public string userId;
        public string isSandbox;
    }

    [Serializable]
    public class AndroidPayload
    {
        /// <summary>
        /// These names must match the payload's keys for FromJson to fill them.
        /// </summary>
        public string json;
        public string signature;
    }
#pragma warning restore CS1591
    #endregion
}
