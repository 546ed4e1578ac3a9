/*
 * Batches commands into numbered collections and posts them to the backend through one
 * RequestSender, driven by Update ticks. A batch goes out when the sender is idle and the batch
 * has reached the size limit, has waited long enough, or was flagged to send at once; the
 * collection is then cleared and its Id advanced. Responses are turned into CommandResponseData
 * and raised through ResponseReceivedEvent, except response code 1, which resends the last request
 * without raising anything. Init must run before Update sends anything, and Stop halts sending for
 * good.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    public class CommandsSender
    {
        private bool _initialized;
        private bool _stopped;
        private string _authenticationToken;
        private string _playerId;
        private string _serverUrl;
        
        private readonly BackendTime _backendTime;
        private readonly RequestSender _requestSender;
        private readonly CommandCollection _commandCollection;
        private CommandRequestData _lastRequestData;
        private int _collectionSize;
        private float _secondsToSend;
        private float _autoSendSeconds;
        private readonly IJsonParser _jsonParser;

        /// <summary>
        /// Id of the batch that must be sent on the next idle Update, or 0 when none is flagged.
        /// </summary>
        private int _sendAsapCollectionId = 0;

        public event EventHandler<CommandsResponseReceivedEventArgs> ResponseReceivedEvent;
        public event EventHandler<RequestRetryEventArgs> RequestRetryEvent;
        
        public CommandsSender(IRequestFactory requestFactory, IJsonParser jsonParser, BackendTime backendTime)
        {
            _jsonParser = jsonParser;
            _requestSender = new RequestSender(requestFactory, 10f, 6);
            _commandCollection = new CommandCollection();
            // Ids start at 1, so the initial 0 in _sendAsapCollectionId matches no batch.
            _commandCollection.Id = 1;
            _commandCollection.Time = DateTime.UtcNow;
            _secondsToSend = 0f;
            _backendTime = backendTime;
        }

        public void Init(string serverUrl,string playerId, string authenticationToken, int collectionSize, float autoSendSeconds, float refreshTimeSeconds, int numberOfRetry)
        {
            _requestSender.Init(refreshTimeSeconds, numberOfRetry);
            _serverUrl = serverUrl;
            _playerId = playerId;
            _authenticationToken = authenticationToken;
            _collectionSize = collectionSize;
            _autoSendSeconds = autoSendSeconds;
            _initialized = true;
        }
        
        public void Update(float deltaTime)
        {
            if (_stopped)
            {
                return;
            }

            if (!_initialized)
            {
                return;
            }
            
            if (_requestSender != null)
            {
                _requestSender.Update(deltaTime);
                if (!_requestSender.IsWorking() && _commandCollection.Commands.Count > 0)
                {
                    // The wait timer only counts while the sender is idle and commands are
                    // pending. With autoSendSeconds 2 and 0.5-second ticks, a lone command is sent
                    // on the fourth idle tick, while a batch that reaches collectionSize goes on
                    // the first idle tick.
                    _secondsToSend += deltaTime;
                    if (_commandCollection.Commands.Count >= _collectionSize || _secondsToSend >= _autoSendSeconds || _commandCollection.Id == _sendAsapCollectionId)
                    {
                        if (_commandCollection.Id == _sendAsapCollectionId)
                        {
                            _sendAsapCollectionId = 0;
                        }

                        _secondsToSend = 0f;
                        SendRequest();
                    }
                }
            }
        }

        public void AddCommand(CommandData command ,bool sendAsap = false)
        {
            _commandCollection.Commands.Add(command);
            if (sendAsap) {
                // Flags the batch currently being filled, so it goes out on the next Update in
                // which the sender is idle, whatever its size or age.
                _sendAsapCollectionId = _commandCollection.Id;
            }
        }

        private void SendRequest()
        {
            _lastRequestData = new CommandRequestData(_serverUrl, _jsonParser);
            _lastRequestData.AddAuthorizeHeaders(_authenticationToken, _playerId);
            // The batch is stamped with backend time and populated into the request, then emptied
            // and given the next Id, so commands added afterwards go into a new batch.
            _commandCollection.Time = _backendTime.GetTime();
            _lastRequestData.Populate(_commandCollection);
            _commandCollection.Commands.Clear();
            _commandCollection.Id++;
            // The request is kept in _lastRequestData so that a response code of 1 can resend it.
            _requestSender.SendRequest(_lastRequestData, OnRequestRespondedHandler, OnRequestRetryHandler);
        }

        private void OnRequestRetryHandler(object sender, RequestRetryEventArgs e) {
            RequestRetryEvent?.Invoke(this, e);
        }
        
        private void OnRequestRespondedHandler(object sender, RequestRespondedEventArgs e)
        {
            CommandResponseData response;
            if (e.ResponseCode == 200)
            {
                _lastRequestData = null;
                try
                {
                    response = _jsonParser.DeserializeObject<CommandResponseData>(e.ResponseData);
                }
                catch (Exception exception)
                {
                    // A 200 body that fails to parse is reported as an unsuccessful response
                    // carrying the exception message.
                    response = new CommandResponseData {Success = false, Error = new ErrorData { ErrorMessage = exception.Message, Message = exception.Message }};
                }
            }
            else if(e.ResponseCode == 1)
            {
                // Code 1 resends the same request on the same sender with no retry callback, and
                // no response event is raised for this attempt.
                _requestSender.SendRequest(_lastRequestData, OnRequestRespondedHandler, null);
                _requestSender.ResetSendTime();
                return;
            }
            else
            {
                _lastRequestData = null;
                // Any other code becomes an unsuccessful response carrying the transport error
                // text and the code.
                response = new CommandResponseData {Success = false, Error = new ErrorData { ErrorMessage = e.Error, Message = e.Error, Code = e.ResponseCode}};
            }

            ResponseReceivedEvent?.Invoke(this, new CommandsResponseReceivedEventArgs { Response = response, ResponseData = e.ResponseData });
        }
        
        public void Dispose()
        {
            if (ResponseReceivedEvent != null)
            {
                foreach (EventHandler<CommandsResponseReceivedEventArgs> e in ResponseReceivedEvent.GetInvocationList())
                {
                    ResponseReceivedEvent -= e;
                }
            }
        }

        public bool IsCommandsCollectionEmpty()
        {
            return _commandCollection.Commands.Count == 0;
        }

        public void Stop() {
            // Update returns at once from then on; nothing in this class clears the flag.
            _stopped = true;
        }
    }
}
