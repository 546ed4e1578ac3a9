/*
 * Runs a two-request exchange with a payments server. CreatePurchase posts a create request and
 * VerifyPurchase posts the store payload for checking. Each request goes to the configured API URL
 * as JSON, sent by a coroutine on the injected starter with retries, and the reply is parsed into
 * PaymentsResponse. A true status raises PurchaseCreatedEvent or PurchaseVerifiedEvent with the
 * request that was sent. Any send, parse or status failure raises ErrorOccurredEvent. Init must
 * run before either request, since both read the config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace DalleMex.Libraries.Payments
{
    public class PaymentsMessaging : IDisposable
    {
        public event EventHandler<PurchaseCreatedEventArgs> PurchaseCreatedEvent;
        public event EventHandler<PurchaseVerifiedEventArgs> PurchaseVerifiedEvent;
        public event EventHandler<PurchaseFailedEventArgs> ErrorOccurredEvent;

        private bool _isInitialized;
        private PaymentsConfig _config;

        /// <summary>
        /// Runs the send coroutines, since this class has no MonoBehaviour base. Cleared by
        /// Dispose.
        /// </summary>
        private ICoroutineStarter _coroutineStarter;
        /// <summary>
        /// Holds the latest create request until its reply arrives. OnCreateResponse puts it in the
        /// event and then clears it, so a second CreatePurchase before that reply replaces it.
        /// </summary>
        private CreateMessage _createMessage;
        private Message _verifyMessage;
        /// <summary>
        /// Set by Dispose and reset by Init. While it is set, both response handlers return at
        /// once, so replies arriving after Dispose raise no events.
        /// </summary>
        private bool _destroyed;

        public PaymentsMessaging(ICoroutineStarter coroutineStarter)
        {
            _coroutineStarter = coroutineStarter;
        }

        public void Init(PaymentsConfig config)
        {
            _config = config;
            _isInitialized = true;
            _destroyed = false;
        }

        public void Dispose()
        {
            _config = null;
            _coroutineStarter = null;
            _destroyed = true;
        }

        private void AssertIsInitialized()
        {
            if(!_isInitialized)
            {
                throw new Exception("Billing must be initialized first");
            }
        }

        public void CreatePurchase(string playerId, string productStoreId, string productReferenceId, decimal price, string currency)
        {
            AssertIsInitialized();

            _createMessage = new CreateMessage();
            _createMessage.player_id = playerId;
            _createMessage.store_id = productStoreId;
            // F2 always gives two decimals but uses the current culture's separator. The next line
            // turns a comma into a dot, so 4.5 becomes "4,50" and then "4.50" on a comma-decimal
            // device.
            _createMessage.amount = String.Format("{0:F2}", price);
            _createMessage.amount = _createMessage.amount.Replace(",", ".");
            _createMessage.currency = currency;
            _createMessage.reference_id = productReferenceId;

            // Only AmazonBilling sends "AMZ2"; every other target store is sent as "GP".
            if (_config.TargetStore == Store.AmazonBilling)
            {
                _createMessage.payment_system = "AMZ2";
            }
            else
            {
                _createMessage.payment_system = "GP";
            }

            PostMessage(_createMessage, OnCreateResponse);
        }

        private void OnCreateResponse(string stringResponse)
        {
            if(_destroyed)
            {
                return;
            }

            PaymentsResponse response;
            try
            {
                response = JsonUtility.FromJson<PaymentsResponse>(stringResponse);
            }
            catch (SystemException e)
            {
                // If parsing failed, the new response keeps status false. The exception message
                // then goes out through ErrorOccurredEvent like a server error.
                response = new PaymentsResponse();
                response.error = new PaymentsResponseError();
                response.error.message = e.Message;
            }

            if (response.status)
            {
                PurchaseCreatedEvent?.Invoke(this,
                                             new PurchaseCreatedEventArgs() { CreateMessage = _createMessage });
            }
            else
            {
                DispatchError("OnCreateResponse: " + response.error.message);
            }

            _createMessage = null;
        }

        private void DispatchError(string message)
        {
            ErrorOccurredEvent?.Invoke(
                this,
                new PurchaseFailedEventArgs() {Message = message});
        }

        public void VerifyPurchase(string payload, string playerId, string storeId, decimal price, string currency)
        {
            // Rounds half away from zero to two places and always formats with a dot, whatever the
            // culture. For example, 1.234 gives "1.23" and 2.345 gives "2.35".
            string amount = Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);

            PrepareVerifyMessage(playerId, storeId, amount, currency, payload);
            PostMessage(_verifyMessage, OnVerifyResponse);
        }

        private void PrepareVerifyMessage(string playerId, string storeId, string amount, string currency,
                                          string payload)
        {
            _verifyMessage = null;

            // The message type for the target store wraps the payload. Any target other than
            // AmazonBilling or GooglePlay throws to the VerifyPurchase caller before anything is
            // posted.
            if (_config.TargetStore == Store.AmazonBilling)
            {
                _verifyMessage = new AmazonVerifyMessage(payload);
            }
            else if (_config.TargetStore == Store.GooglePlay)
            {
                _verifyMessage = new GoogleVerifyMessage(payload);
            }
            else
            {
                throw new Exception("Store not implemented");
            }

            _verifyMessage.player_id = playerId;
            _verifyMessage.store_id = storeId;
            _verifyMessage.amount = amount;
            _verifyMessage.currency = currency;
        }

        private void OnVerifyResponse(string stringResponse)
        {
            if(_destroyed)
            {
                return;
            }
            
            PaymentsResponse response;
            try
            {
                response = JsonUtility.FromJson<PaymentsResponse>(stringResponse);
            }
            catch (SystemException e)
            {
                response = new PaymentsResponse();
                response.error = new PaymentsResponseError();
                response.error.message = e.Message;
            }

            if (response.status)
            {
                PurchaseVerifiedEvent?.Invoke(this,
                                              new PurchaseVerifiedEventArgs()
                                                  { VerifyMessage = _verifyMessage});
            }
            else
            {
                DispatchError("OnVerifyResponse: " + response.error.message);
            }
        }

        private void PostMessage(Message message, Action<string> callback)
        {
            string json = JsonUtility.ToJson(message);
            try
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Content-Type", "application/json");

                // post
                byte[] requestBody = Encoding.ASCII.GetBytes(json.ToCharArray());
                // The WWW starts sending as soon as it is created; the coroutine only waits for it
                // to finish.
                WWW www = new WWW(_config.ApiUrl, requestBody, headers);

                _coroutineStarter.StartCoroutine(PostRoutine(www, requestBody, headers, callback));
            }
            catch (UnityException e)
            {
                // Errors thrown while setting up the request reach listeners as an event instead
                // of the caller.
                DispatchError("PaymentsMessaging: " + e.Message);
            }
        }

        private IEnumerator PostRoutine(WWW www, byte[] requestBody, Dictionary<string, string> headers, Action<string> callback)
        {
            int sendCount = 0;
            string error = String.Empty;
            string txt = String.Empty;

            // sendCount counts failed attempts. With MaxRetryCount 2 there are at most three
            // sends: failures at counts 0, 1 and 2 raise it to 3, which ends the loop and reports
            // "(3x)".
            while (sendCount <= _config.MaxRetryCount)
            {
                yield return www;

                // check for errors
                if (String.IsNullOrEmpty(www.error))
                {
                    txt = www.text;
                    break;
                }

                error = www.error;
                // Waits RetryWaitSeconds only when another attempt will follow, so the last
                // failure is reported without delay.
                if (++sendCount <= _config.MaxRetryCount)
                {
                    yield return new WaitForSeconds(_config.RetryWaitSeconds);
                    // A finished WWW only repeats its answer, so each attempt sends a new one.
                    www = new WWW(_config.ApiUrl, requestBody, headers);
                }
            }

            // sendCount passes MaxRetryCount only when every attempt failed. A success breaks out
            // with the count still in range and hands the reply text to the callback.
            if (sendCount > _config.MaxRetryCount)
            {
                DispatchError(string.Format("Failed to send message ({0}x), Server responded with an error: '{1}'",
                                            sendCount, error));
            }
            else
            {
                callback?.Invoke(txt);
            }
        }
    }

    [Serializable]
    public class PaymentsResponseError
    {
        public string message;
        public int code;
    }

    [Serializable]
    public class PaymentsResponse
    {
        public bool status;
        public PaymentsResponseError error;
    }
}
