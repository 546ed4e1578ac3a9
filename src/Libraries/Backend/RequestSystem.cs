/*
 * Sends authorized GET and POST requests through two separate RequestSender pools. An idle sender
 * is reused when one exists, and a new one is added otherwise. Init supplies the token and player
 * id placed in each request's authorization headers, and Update must be called each tick to drive
 * both pools.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    public class RequestSystem
    {
        
        //download config
        public float REFRESH_SECONDS = 10f;
        /// <summary>
        /// These settings apply only when a new sender is created; reused senders keep the values
        /// they were made with.
        /// </summary>
        public int NUMBER_OF_RETRY = 3;
        
        protected string _authenticationToken;
        protected string _playerId;

        protected IRequestFactory _requestFactory;
        
        private RequestSenders _getRequestSenders;
        protected RequestSenders _postRequestSenders;
        
        public RequestSystem(IRequestFactory requestFactory)
        {
            _requestFactory = requestFactory;
            _getRequestSenders = new RequestSenders();
            _postRequestSenders = new RequestSenders();
        }

        public void Init(string authenticationToken, string playerId)
        {
            _playerId = playerId;
            _authenticationToken = authenticationToken;
        }
        
        public void SendGetRequest(string url, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler = null)
        {
            // The headers use whatever token and id Init stored last.
            LoadRequestData requestData = new LoadRequestData(url);
            requestData.AddAuthorizeHeaders(_authenticationToken, _playerId);
            RequestSender requestSender = _getRequestSenders.GetSender();
            if (requestSender == null)
            {
                requestSender = new RequestSender(_requestFactory, REFRESH_SECONDS, NUMBER_OF_RETRY);
                _getRequestSenders.AddSender(requestSender);
            }
            requestSender.SendRequest(requestData, onRequestRespondedHandler);
        }

        public void SendPostRequest(RequestData inputData, EventHandler<RequestRespondedEventArgs> onPostCommandRespondedHandler = null)
        {
            // The caller's request object gets the authorization headers added to it directly.
            inputData.AddAuthorizeHeaders(_authenticationToken, _playerId);
            RequestSender requestSender = _postRequestSenders.GetSender();
            if (requestSender == null)
            {
                requestSender = new RequestSender(_requestFactory, REFRESH_SECONDS, NUMBER_OF_RETRY);
                _postRequestSenders.AddSender(requestSender);
            }
            requestSender.SendRequest(inputData, onPostCommandRespondedHandler);
        }
        
        public void Update(float deltaTime)
        {
            _postRequestSenders.Update(deltaTime);
            _getRequestSenders.Update(deltaTime);
        }
        
        /// <summary>
        /// Virtual so that subclasses can release more. After it runs, the pools and factory are
        /// null, and any further send or Update throws NullReferenceException.
        /// </summary>
        public virtual void Dispose()
        {
            _getRequestSenders.Dispose();
            _getRequestSenders = null;
            
            _postRequestSenders.Dispose();
            _postRequestSenders = null;
            
            _requestFactory = null;
        }
    }
}
