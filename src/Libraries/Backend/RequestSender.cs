/*
 * Drives one request at a time with timed retries. SendRequest only stores the data and handlers;
 * the actual sending happens in Update, which the owner must call each frame with the elapsed
 * seconds. Each attempt builds a fresh request of the kind the data asks for, and only the newest
 * attempt's reply is listened to. A 200 or 403 reply, any reply after the last attempt, or a
 * time-out ends the cycle and reaches the caller's handler once.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    public class RequestSender
    {
        /// <summary>
        /// Seconds left until the next attempt. It is set to zero by SendRequest, so the first
        /// Update sends at once.
        /// </summary>
        private float _timeToSend;
        /// <summary>
        /// Attempts made so far for the current request data.
        /// </summary>
        private int _attempt;

        private IRequest _currentRequest;
        private EventHandler<RequestRespondedEventArgs> _onRequestRespondedHandler;
        private EventHandler<RequestRetryEventArgs> _onRequestRetryHandler;

        private RequestData _requestData;

        private readonly IRequestFactory _requestFactory;
        private float _refreshTimeSeconds;
        private int _numberOfRetry;

        public RequestSender(IRequestFactory requestFactory, float refreshTimeSeconds = 10.0f, int numberOfRetry = 6)
        {
            _requestFactory = requestFactory;
            Init(refreshTimeSeconds, numberOfRetry);
        }

        public void Init(float refreshTimeSeconds, int numberOfRetry)
        {
            _refreshTimeSeconds = refreshTimeSeconds;
            _numberOfRetry = numberOfRetry;
        }

        public void ResetSendTime()
        {
            _timeToSend = _refreshTimeSeconds;
        }

        public void Update(float deltaTime)
        {
            if (_requestData != null)
            {
                // With a refresh of 10 seconds and 6 retries, attempts go out at about 0, 10, 20,
                // 30, 40 and 50 seconds. At 60 seconds the cycle ends with a time-out unless a
                // reply ended it sooner.
                _timeToSend -= deltaTime;
                if (_timeToSend <= 0)
                {
                    Send();
                    // The reset runs after every expiry, including the one that ends in a
                    // time-out; after that the timer is unused until the next SendRequest.
                    ResetSendTime();
                }
            }
        }

        public void SendRequest(RequestData requestData, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler = null, EventHandler<RequestRetryEventArgs> onRequestRetryHandler = null)
        {
            // Calling this while a request is pending resets the attempt count and timer and
            // replaces both handlers.
            _timeToSend = 0.0f;
            _attempt = 0;
            _requestData = requestData;
            _onRequestRespondedHandler = onRequestRespondedHandler;
            _onRequestRetryHandler = onRequestRetryHandler;
        }

        private void Send()
        {
            if (_requestData != null)
            {
                if (_attempt < _numberOfRetry)
                {
                    // Detaching the previous attempt means a late reply to it is ignored.
                    if(_currentRequest != null) _currentRequest.RemoveOnResponseHandler(OnResponse);
                    // Any request type other than form POST or GET is sent as a JSON POST.
                    if (_requestData.RequestType == RequestType.POST_FORM)
                    {
                        _currentRequest = _requestFactory.CreatePostFormRequest(_requestData.Url);
                    }
                    else if (_requestData.RequestType == RequestType.GET)
                    {
                        _currentRequest = _requestFactory.CreateGetRequest(_requestData.Url);
                    }
                    else
                    {
                        _currentRequest = _requestFactory.CreatePostJsonRequest(_requestData.Url);
                    }
                    _currentRequest.AddOnResponseHandler(OnResponse);
                    _currentRequest.Send(_requestData);
                    _attempt += 1;
                    // The retry handler is told each attempt number, starting at 1.
                    _onRequestRetryHandler?.Invoke(this, new RequestRetryEventArgs { Attempt = _attempt });
                }
                else
                {
                    Clear();
                    // The time-out reports code 0 with an empty body and the error "time out".
                    InvokeResponseEvent(new RequestRespondedEventArgs { Error = "time out", ResponseData = String.Empty, ResponseCode = 0 });
                }
            }
        }

        private void OnResponse(object sender, RequestRespondedEventArgs e)
        {
            // A 200 or 403 reply is final at once. Any other code is ignored while attempts
            // remain, and the timer then sends the next attempt.
            if(e.ResponseCode == 200 || e.ResponseCode == 403)
            {
                Clear();
                InvokeResponseEvent(e);
            }
            else if (_attempt >= _numberOfRetry)
            {
                Clear();
                InvokeResponseEvent(e);
            }
        }

        private void Clear()
        {
            if(_currentRequest != null) _currentRequest.RemoveOnResponseHandler(OnResponse);
            _currentRequest = null;
            _requestData = null;
        }

        private void InvokeResponseEvent(RequestRespondedEventArgs e)
        {
            // The retry handler is dropped and the response handler is cleared before it runs. So
            // each cycle reports at most once, and the handler may start a new request on this
            // sender.
            _onRequestRetryHandler = null;

            if(_onRequestRespondedHandler != null)
            {
                EventHandler<RequestRespondedEventArgs> handler = _onRequestRespondedHandler;
                _onRequestRespondedHandler = null;
                handler(this, e);
            }
        }

        public bool IsWorking()
        {
            // True from SendRequest until the cycle ends or Dispose runs.
            return _requestData != null;
        }

        public virtual void Dispose()
        {
            Clear();
            _onRequestRetryHandler = null;
            _onRequestRespondedHandler = null;
        }
    }
}
