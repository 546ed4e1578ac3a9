/*
 * Extends the shared request system with two endpoints: GET requests built from a base URL plus an
 * id, and POST commands sent through a PostCommandSender taken from the inherited sender pool.
 * Init must run before any send, because it stores the token and player id in the base and both
 * URLs here, and the URLs stay null until then.
 */
using System;

namespace DalleMex.Libraries.Backend
{ 
    public class ApiRequestSystem : RequestSystem
    {
        private string _getApiUrl;
        private string _postApiUrl;

        private IJsonParser _jsonParser;

        public ApiRequestSystem(IRequestFactory requestFactory, IJsonParser jsonParser) : base(requestFactory)
        {
            _jsonParser = jsonParser;
        }

        public void Init(string getApiUrl, string postApiUrl, string authenticationToken, string playerId)
        {
            Init(authenticationToken, playerId);

            _getApiUrl = getApiUrl;
            _postApiUrl = postApiUrl;
        }

        public void SendGetRequest(string getId, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler = null)
        {
            // The id is appended after a slash, so a base of "api/get" and an id of "42" give
            // "api/get/42".
            string currentGetApiUrl = _getApiUrl + "/" + getId;
            base.SendGetRequest(currentGetApiUrl, onRequestRespondedHandler);
        }

        public void SendPostCommand(IPostCommandInputData inputData, EventHandler<PostCommandRespondedEventArgs> onPostCommandRespondedHandler = null)
        {
            // The cast yields null when no sender comes back and also when the one returned is
            // another type. In both cases a new PostCommandSender is built with the inherited
            // refresh and retry values and added to the pool.
            PostCommandSender postCommandSender = _postRequestSenders.GetSender() as PostCommandSender;

            if (postCommandSender == null)
            {
                postCommandSender = new PostCommandSender(_requestFactory, REFRESH_SECONDS, NUMBER_OF_RETRY);
                _postRequestSenders.AddSender(postCommandSender);
            }

            postCommandSender.SendRequest(_postApiUrl, _jsonParser, _authenticationToken, _playerId, inputData, onPostCommandRespondedHandler);
        }

        public override void Dispose()
        {
            base.Dispose();
            _jsonParser = null;
        }
    }
}
