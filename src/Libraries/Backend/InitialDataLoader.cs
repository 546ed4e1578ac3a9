/*
 * Downloads initial data from groups of URLs, one group after another. Every URL in a group gets
 * its own RequestSender, and the next group starts only when an Update finds none of the senders
 * working. Each 200 response raises DataLoaded with the raw body; any other code sets an error
 * flag that makes the next Update drop the remaining groups without raising AllDataLoaded. Init
 * supplies credentials and URLs, Load starts the work, and Update must be called every tick to
 * drive the senders.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
    public class AllDataLoadedEventArgs : EventArgs
    {
    }

    public class DataLoadedEventArgs : EventArgs
    {
        public string Data;
    }

    public class DataLoadFailedEventArgs : EventArgs
    {
        public ErrorData Error;
    }
    
    public class InitialDataLoader
    {
        //download config
        public float REFRESH_SECONDS = 10f;
        /// <summary>
        /// Both values are read each time a request is sent, so changing them affects only requests
        /// started afterwards.
        /// </summary>
        public int NUMBER_OF_RETRY = 3;
        
        public event EventHandler<AllDataLoadedEventArgs> AllDataLoaded;
        public event EventHandler<DataLoadedEventArgs> DataLoaded;
        public event EventHandler<DataLoadFailedEventArgs> DataLoadFailed;

        private string _authenticationToken;
        private string _playerId;
        
        /// <summary>
        /// Holds the senders of every group started in the current load, not only the current
        /// group. It is cleared only when the load ends, fails or is disposed.
        /// </summary>
        private readonly List<RequestSender> _requestSenders;
        private int _currentLoadGroup;
        
        private List<List<string>> _initUrls;
        private List<List<string>> _urlsToDownload;
        private bool _loading;
        private readonly IRequestFactory _requestFactory;
        private readonly IJsonParser _jsonParser;
        private bool _wasError;

        public InitialDataLoader(IRequestFactory requestFactory, IJsonParser jsonParser)
        {
            _requestFactory = requestFactory;
            _jsonParser = jsonParser;
            _requestSenders = new List<RequestSender>();
        }

        public void Init(string authenticationToken, string playerId, List<List<string>> initUrls)
        {
            // The lists are kept by reference here. Load copies them into _initUrls, so clearing
            // on completion leaves the caller's lists intact.
            _urlsToDownload = initUrls;
            _playerId = playerId;
            _authenticationToken = authenticationToken;
        }
        
        public void Load()
        {
            if (_urlsToDownload != null && _urlsToDownload.Count > 0)
            {
                _initUrls = new List<List<string>>();
                foreach (List<string> urlGroup in _urlsToDownload)
                {
                    List<string> groupToBeAdded = new List<string>();
                    foreach (string url in urlGroup) 
                    {
                        groupToBeAdded.Add(url);    
                    }
                    _initUrls.Add(groupToBeAdded);
                }
                _loading = true;
                _wasError = false;
                LoadGroup(0);
            }
            else
            {
                // With no URLs, AllDataLoaded is raised synchronously from inside Load.
                DispatchAllLoaded();
            }
        }

        private void DispatchAllLoaded()
        {
            AllDataLoaded?.Invoke(this, new AllDataLoadedEventArgs());
        }
        
        private void LoadGroup(int group)
        {
            _currentLoadGroup = group;
            // All URLs in the group are sent at once. An empty group sends nothing and is passed
            // over on the next Update.
            foreach (string url in _initUrls[group])
            {
                SendRequest(url);
            }
        }

        private void SendRequest(string apiUrl)
        {
            LoadRequestData requestData = new LoadRequestData(apiUrl);
            requestData.AddAuthorizeHeaders(_authenticationToken, _playerId);
            _loading = true;
            RequestSender requestSender = new RequestSender(_requestFactory, REFRESH_SECONDS, NUMBER_OF_RETRY);
            _requestSenders.Add(requestSender);
            requestSender.SendRequest(requestData, OnRequestRespondedHandler);
        }

        public void Update(float deltaTime)
        {
            if (!_loading)
            {
                return;
            }

            if (_wasError)
            {
                // After an error the load stops here: pending groups are dropped and AllDataLoaded
                // is not raised.
                _initUrls.Clear();
                _requestSenders.Clear();
                _loading = false;
                _wasError = false;
                return;
            }
            bool wasWorking = false;
            foreach (RequestSender requestSender in _requestSenders)
            {
                requestSender.Update(deltaTime);
                // Each sender is ticked regardless of the others, and the load counts as busy if
                // any of them still works.
                wasWorking = requestSender.IsWorking() || wasWorking;
            }

            if (!wasWorking)
            {
                // Example with groups [[a, b], [c]]: a and b are sent together, and once both are
                // idle, group 1 sends c. Once c is idle, _currentLoadGroup equals Count - 1 and
                // the load completes.
                if (_initUrls.Count == 0 || _currentLoadGroup == _initUrls.Count - 1)
                {
                    if (_initUrls.Count > 0)
                    {
                        _initUrls.Clear();
                    }
                    _loading = false;
                    _requestSenders.Clear();
                    DispatchAllLoaded();
                }
                else
                {
                    LoadGroup(_currentLoadGroup+1);
                }
            }
        }
        
        private void OnRequestRespondedHandler(object sender, RequestRespondedEventArgs e)
        {
            if (e.ResponseCode == 200)
            {
                DataLoaded?.Invoke(this, new DataLoadedEventArgs {Data = e.ResponseData});
            }
            else
            {
                // The flag is acted on by the next Update, so other requests of the group may
                // still respond and raise events before the load stops.
                _wasError = true;
                try
                {
                    ResponseData response = _jsonParser.DeserializeObject<ResponseData>(e.ResponseData);
                    // DataLoadFailed is raised only when the body parses and reports failure, or
                    // when parsing throws. A body that parses with Success true raises nothing,
                    // though the load still stops.
                    if (!response.Success)
                    {
                        DataLoadFailed?.Invoke(this, new DataLoadFailedEventArgs {Error = response.Error});
                    }
                }
                catch (Exception exception)
                {
                    DataLoadFailed?.Invoke(this, new DataLoadFailedEventArgs {Error = new ErrorData {Message = exception.Message}});
                }
            }
        }
        
        public void Dispose()
        {
            foreach (RequestSender requestSender in _requestSenders)
            {
                requestSender.Dispose();
            }
            _requestSenders.Clear();
            
            if (DataLoaded != null)
            {
                foreach (EventHandler<DataLoadedEventArgs> e in DataLoaded.GetInvocationList())
                {
                    DataLoaded -= e;
                }
            }
            
            if (AllDataLoaded != null)
            {
                foreach (EventHandler<AllDataLoadedEventArgs> e in AllDataLoaded.GetInvocationList())
                {
                    AllDataLoaded -= e;
                }
            }
            
            if (DataLoadFailed != null)
            {
                foreach (EventHandler<DataLoadFailedEventArgs> e in DataLoadFailed.GetInvocationList())
                {
                    DataLoadFailed -= e;
                }
            }
        }
    }
}
