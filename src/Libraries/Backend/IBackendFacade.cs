/*
 * Declares the game's link to its backend server, with events for outcomes and methods for
 * requests: login, initial URLs, initial data, commands pushed by the server and plain GET and
 * POST calls. Results come back through the events or through the handler passed with each request
 * rather than as return values, except for the URL lookups, the command-queue check and
 * BackendTime.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// The game's access to its backend server: URLs, login, initial data, commands and the
    /// plain API requests.
    /// </summary>
    public interface IBackendFacade
    {
        event EventHandler<PlayerLoggedEventArgs> PlayerLogged;
        event EventHandler<UrlsObtainedEventArgs> UrlsObtained;
        event EventHandler<AllDataLoadedEventArgs> AllDataLoaded;
        event EventHandler<DataLoadedEventArgs> DataLoaded;
        event EventHandler<DataLoadFailedEventArgs> DataLoadFailed;
        event EventHandler<CommandsReceivedEventArgs> CommandsReceived;
        event EventHandler<CommandsReceiveFailedEventArgs> CommandsReceiveFailed;
        event EventHandler<RequestRetryEventArgs> CommandsRequestRetry;
        event EventHandler ClientVersionOutdated;

        BackendTime BackendTime { get; }

        void Update(float deltaTime);

        void SetBackendCommandsMap(Dictionary<object, Type> commandsMapping);

        void Login(LoginType loginType, StoreType store, string version, string identity,
            string clientIdentifier, string credentials = null, string language = null);

        /// <summary>
        /// clientIdentifier is optional here, while Login requires it.
        /// </summary>
        void GetInitialUrls(string apiUrl, StoreType store, string clientVersion, string clientIdentifier = null);

        /// <summary>
        /// There are two lookups, one by a name from Urls and one by a plain string.
        /// </summary>
        string GetUrl(Urls url);

        string GetUrl(string url);

        void LoadInitialData();

        void SendCommand(CommandData commandData, bool sendAsap = false);

        bool IsCommandsCollectionEmpty();

        void SendApiGetRequest(string getId, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler);

        /// <summary>
        /// The handler defaults to null, so a caller may post without listening for the answer.
        /// </summary>
        void SendApiPostCommand(IPostCommandInputData inputData, EventHandler<PostCommandRespondedEventArgs> onPostCommandRespondedHandler = null);

        void SendGetRequest(string url, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler);

        void SendPostRequest(RequestData inputData, EventHandler<RequestRespondedEventArgs> onPostCommandRespondedHandler = null);
    }
}
