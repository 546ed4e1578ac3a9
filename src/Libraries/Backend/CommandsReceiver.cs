/*
 * Turns parsed command responses into success or failure events. The parse map built through
 * AddParseMap is installed in the static converter when it is added and again on each response.
 * Failures carry the server's error message, code and hash when those can be read, and any
 * exception during handling becomes a failure with a parse-error message. Dispose removes every
 * subscriber from both events.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
    public class CommandResponseData : ResponseData
    {
        public CommandsCollectionData Data;
    }

    public class CommandsReceivedEventArgs : EventArgs
    {
        public CommandsCollectionData Data;
        public DateTime BackendTime;
    }

    public class CommandsReceiveFailedEventArgs : EventArgs
    {
        public string Hash;
        public string Message;
        public long Code;
        public string ResponseData;
    }

    public class CommandsReceiver
    {
        public event EventHandler<CommandsReceivedEventArgs> CommandsReceived;
        public event EventHandler<CommandsReceiveFailedEventArgs> CommandsReceiveFailed;

        private readonly Dictionary<object, Type> _parseMapping;
        private readonly IJsonParser _jsonParser;

        public CommandsReceiver(IJsonParser jsonParser)
        {
            _parseMapping = new Dictionary<object, Type>();
            _jsonParser = jsonParser;
        }

        public void OnCommandsReceivedHandler(object sender, CommandsResponseReceivedEventArgs e)
        {
            CommandDataConverter.SetMap(_parseMapping);
            try
            {
                var response = e.Response;
                if (response.Success)
                {
                    // On success the command batch and the response time are forwarded unchanged.
                    CommandsReceived?.Invoke(this, new CommandsReceivedEventArgs { Data = response.Data, BackendTime = response.Time });
                }
                else
                {
                    // The raw text is parsed again as a plain response to recover the error
                    // details. If that parse fails, the exception is swallowed and the error
                    // already on the response is kept.
                    try
                    {
                        var errorResponse = _jsonParser.DeserializeObject<ResponseData>(e.ResponseData);
                        response.Error = errorResponse.Error;
                    }
                    catch { }

                    CommandsReceiveFailed?.Invoke(
                        this,
                        new CommandsReceiveFailedEventArgs
                        {
                            Message = response.Error.ErrorMessage,
                            Code = response.Error.Code,
                            ResponseData = e.ResponseData,
                            Hash = response.Error.Hash
                        });
                }
            }
            catch (Exception ex)
            {
                // An exception thrown anywhere above, including inside a subscriber of either
                // event, is reported here as a failure. It carries the exception message and the
                // raw text but no code or hash, so a throwing failure subscriber is called a
                // second time.
                CommandsReceiveFailed?.Invoke(
                    this,
                    new CommandsReceiveFailedEventArgs
                    {
                        Message = "Parse error: " + ex.Message,
                        ResponseData = e.ResponseData
                    });
            }
        }

        public void AddParseMap(Dictionary<object, Type> commandsMapping)
        {
            // Each pair is added with Dictionary.Add, so a key already in the map throws and stops
            // the merge midway, leaving the earlier pairs added.
            foreach (var pair in commandsMapping)
            {
                _parseMapping.Add(pair.Key, pair.Value);
            }
            // The sender parses each reply before handing it here, so the shared converter must
            // know the map from the start.
            CommandDataConverter.SetMap(_parseMapping);
        }

        public void Dispose()
        {
            if (CommandsReceived != null)
            {
                // Each delegate in the invocation list is removed one at a time until the event is
                // null.
                foreach (var dd in CommandsReceived.GetInvocationList())
                {
                    CommandsReceived -= (dd as EventHandler<CommandsReceivedEventArgs>);
                }
            }

            if (CommandsReceiveFailed != null)
            {
                foreach (var dd in CommandsReceiveFailed.GetInvocationList())
                {
                    CommandsReceiveFailed -= (dd as EventHandler<CommandsReceiveFailedEventArgs>);
                }
            }
        }
    }
}
