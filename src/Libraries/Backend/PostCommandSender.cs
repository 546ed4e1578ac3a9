/*
 * Sends one command at a time as a JSON POST with authorization headers, using the retry and
 * timing logic inherited from RequestSender. Each call wraps the input in a PostCommandData that
 * carries the input's command name and this sender's next id. The raw reply is then turned into a
 * ResponseData for the caller's handler, so the handler always receives a response object,
 * including on timeout or HTTP error.
 */
using System;
using DalleMex.Libraries.Backend;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class PostCommandData
    {
        public int Id;
        public string Command;
        public double Time;

        public IPostCommandInputData Parameters;

        public void SetData(IPostCommandInputData data)
        {
            Parameters = data;
        }
    }
    
    public class PostCommandRespondedEventArgs : EventArgs
    {
        public ResponseData Response;
    }
    
    public class PostCommandSender : RequestSender
    {
        private int _commandId;
        private EventHandler<PostCommandRespondedEventArgs> _onPostCommandRespondedHandler;

        private IJsonParser _jsonParser;

        public PostCommandSender(IRequestFactory requestFactory, float refreshTimeSeconds = 10.0f, int numberOfRetry = 6) : base(requestFactory, refreshTimeSeconds, numberOfRetry)
        {
            
        }

        public void SendRequest(string postApiUrl, IJsonParser jsonParser, string authenticationToken, string playerId, IPostCommandInputData inputData,
            EventHandler<PostCommandRespondedEventArgs> onPostCommandRespondedHandler)
        {
            _onPostCommandRespondedHandler = onPostCommandRespondedHandler;
            _jsonParser = jsonParser;

            PostCommandData commandData = new PostCommandData();
            commandData.SetData(inputData);
            commandData.Command = inputData.GetCommandName();
            // Ids count up per sender starting at 1, so the first command gets 1 and the second
            // gets 2; each pooled sender keeps its own count.
            commandData.Id = ++_commandId;

            // The request is a POST with authorization headers added from the token and player id,
            // and the serialized command becomes its body.
            LoadRequestData requestData = new LoadRequestData(postApiUrl, RequestType.POST);
            requestData.AddAuthorizeHeaders(authenticationToken, playerId);

            if (commandData != null)
            {
                string dataJson = _jsonParser.SerializeObject(commandData);
                requestData.DataJson = dataJson;
            }
            
            SendRequest(requestData, OnRequestRespondedHandler);
        }

        private void OnRequestRespondedHandler(object sender, RequestRespondedEventArgs e)
        {
            // If no handler is stored, the reply is dropped.
            if (_onPostCommandRespondedHandler != null)
            {
                ResponseData response;
                // Only a 200 reply is parsed. Any other code, including the 403 and the code-0
                // time-out that RequestSender passes on as final, becomes a failed response
                // carrying the request's error text.
                if (e.ResponseCode == 200)
                {
                    try
                    {
                        response = _jsonParser.DeserializeObject<ResponseData>(e.ResponseData);
                    }
                    catch (Exception ex)
                    {
                        // A 200 body that fails to parse is reported as a failure, with the
                        // exception message in both message fields.
                        response = new ResponseData
                        {
                            Success = false, 
                            Error = new ErrorData{ErrorMessage = ex.Message, Message = ex.Message}
                        };
                    }
                }
                else
                {
                    response = new ResponseData
                    {
                        Success = false, 
                        Error = new ErrorData{ErrorMessage = e.Error, Message = e.Error}
                    };
                }

                EventHandler<PostCommandRespondedEventArgs> handler = _onPostCommandRespondedHandler;
                // The handler is cleared before the call, so a handler that starts a new command on
                // this sender keeps the callback it just set.
                _onPostCommandRespondedHandler = null;
                handler(this, new PostCommandRespondedEventArgs{ Response = response});
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _onPostCommandRespondedHandler = null;
        }
    }
}
