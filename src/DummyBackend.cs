/*
 * Stands in for the backend facade without any network. Each request either does nothing or at
 * once invokes its event or callback with a successful, empty response, timestamped by a clock
 * synced to local UTC at construction. Login reuses the tokens stored in the session and, when the
 * session has no player id, assigns a random seven-digit one. Callbacks fire synchronously inside
 * the call, so subscribers must be attached before GetInitialUrls, Login or LoadInitialData run,
 * or the result is lost.
 */
using System;
using System.Collections.Generic;
using DalleMex.Libraries.Backend;

public class DummyBackend : IBackendFacade
{
    public event EventHandler<PlayerLoggedEventArgs> PlayerLogged;
    public event EventHandler<UrlsObtainedEventArgs> UrlsObtained;
    public event EventHandler<AllDataLoadedEventArgs> AllDataLoaded;
    public event EventHandler<DataLoadedEventArgs> DataLoaded;
    public event EventHandler<DataLoadFailedEventArgs> DataLoadFailed;
    public event EventHandler<CommandsReceivedEventArgs> CommandsReceived;
    public event EventHandler<CommandsReceiveFailedEventArgs> CommandsReceiveFailed;
    public event EventHandler<RequestRetryEventArgs> CommandsRequestRetry;
    public event EventHandler ClientVersionOutdated;

    private readonly DalleMex.Common.ISession _session;

    public DummyBackend(DalleMex.Common.ISession Session)
    {
        _session = Session;

        // The clock is synced once to the device's current UTC time, not to any server.
        BackendTime = new BackendTime();
        BackendTime.SyncTime(DateTime.UtcNow);
    }

    public DateTime GetTime()
    {
        return BackendTime.GetTime();
    }

    public BackendTime BackendTime { get; }

    public void GetInitialUrls(string apiUrl, StoreType store, string clientVersion, string clientIdentifier = null)
    {
        // With no subscriber the call has no effect, and the Urls dictionary it hands out is
        // always empty.
        if (UrlsObtained == null)
        {
            return;
        }

        UrlsObtained(this, new UrlsObtainedEventArgs
        {
            Success = true,
            BackendTime = GetTime(),
            Urls = new Dictionary<string, string>()
        });
    }

    public string GetUrl(Urls url)
    {
        // Both GetUrl overloads return an empty string for any key.
        return string.Empty;
    }

    public string GetUrl(string url)
    {
        return string.Empty;
    }

    public void Login(
            LoginType loginType,
            StoreType store,
            string version,
            string identity,
            string clientIdentifier,
            string credentials = null,
            string language = null)
    {
        // With no PlayerLogged subscriber nothing happens, not even the player id assignment.
        if (PlayerLogged != null)
        {
            var response = new LoginResponseData();

            if(_session.playerId == 0)
            {
                // Zero means no player yet. Random.Range on ints excludes its upper bound, so the
                // id falls between 1000000 and 9999998. The session field is set here but Save is
                // not called.
                _session.playerId = UnityEngine.Random.Range(1000000, 9999999);
            }
            response.PlayerId = _session.playerId.ToString();
            response.LoginToken = _session.loginToken;
            response.AuthenticationToken = _session.authenticationToken;
            response.DeviceId = _session.deviceId;

            PlayerLogged(this, new PlayerLoggedEventArgs
            {
                WasError = false,
                LoginResponseData = response,
                Message = string.Empty,
                BackendTime = GetTime()
            });
        }
    }

    public void LoadInitialData()
    {
        OnAllLoaded();
    }

    /// <summary>
    /// Commands are discarded.
    /// </summary>
    public void SendCommand(CommandData commandData, bool sendAsap = false)
    {

    }

    public bool IsCommandsCollectionEmpty()
    {
        return false;
    }

    public void SendApiGetRequest(string getId, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler = null)
    {
        if (onRequestRespondedHandler == null)
        {
            return;
        }
        onRequestRespondedHandler(this, new RequestRespondedEventArgs
        {
            Error = string.Empty,
            ResponseCode = 200,
            ResponseData = string.Empty
        });
    }

    public void SendApiPostCommand(IPostCommandInputData inputData, EventHandler<PostCommandRespondedEventArgs> onPostCommandRespondedHandler = null)
    {
        // The response is built before the handler check, so a missing handler simply drops it.
        var responseData = new ResponseData
        {
            Success = true,
            Time = GetTime()
        };

        if (onPostCommandRespondedHandler == null)
        {
            return;
        }
        onPostCommandRespondedHandler(this, new PostCommandRespondedEventArgs
        {
            Response = responseData
        });
    }

    private void OnAllLoaded()
    {
        if (AllDataLoaded == null)
        {
            return;
        }
        AllDataLoaded(this, new AllDataLoadedEventArgs());
    }

    public void SendGetRequest(string getId, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler = null)
    {
        if (onRequestRespondedHandler == null)
        {
            return;
        }
        onRequestRespondedHandler(this, new RequestRespondedEventArgs
        {
            Error = string.Empty,
            ResponseCode = 200,
            ResponseData = string.Empty
        });
    }

    /// <summary>
    /// Unlike SendGetRequest, this post path never invokes its handler.
    /// </summary>
    public void SendPostRequest(RequestData inputData, EventHandler<RequestRespondedEventArgs> onPostCommandRespondedHandler = null)
    {
    }

    public void Update(float deltaTime)
    {
    }

    public void SetBackendCommandsMap(Dictionary<object, Type> commandsMapping)
    {
    }
}
