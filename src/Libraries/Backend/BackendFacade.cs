/*
 * Wires the backend subsystems together behind one object and relays their events. The expected
 * order is GetInitialUrls, then Login, whose URL comes from the list that call fetched, then
 * LoadInitialData and command traffic. A successful login hands the authentication token and
 * player id to the command sender, the initial data loader and both request systems. Server time
 * reported with the URL list, the login and received commands is fed into BackendTime, which also
 * stamps every command sent. A Version_Outdated code in URL, command-response or data-load errors
 * stops command sending and raises ClientVersionOutdated instead of the usual event.
 */
using System.Collections.Generic;
using System;

namespace DalleMex.Libraries.Backend
{
	public class BackendFacade : IBackendFacade, IDisposable
	{
		private readonly LoginSystem _loginSystem;
		private readonly CommandsSender _commandsSender;
		private readonly CommandsReceiver _commandsReceiver;
		private readonly UrlsLoader _urlsLoader;
		private readonly InitialDataLoader _initialDataLoader;
		private readonly ApiRequestSystem _apiRequestSystem;
		private readonly RequestSystem _requestSystem;
		private readonly IDeviceIdStorage _deviceIdStorage;
		private readonly ILoginTokenStorage _loginTokenStorage;

		/// <summary>
		/// Command sender settings, read when a login succeeds and passed into CommandsSender.Init
		/// by value. Changing them afterwards does not affect the running sender.
		/// </summary>
		public int COMMANDS_COLLECTION_SIZE = 5;
		public float COMMANDS_AUTO_SEND_SECONDS = 5.0f;
		public float COMMANDS_REFRESH_SECONDS = 10.0f;
		public int COMMANDS_NUMBER_OF_RETRY = 6;

		/// <summary>
		/// Login settings, read on each Login call.
		/// </summary>
		public float LOGIN_REFRESH_SECONDS = 25.0f;
		public int LOGIN_NUMBER_OF_RETRY = 6;

		public BackendTime BackendTime { get; }

		/// <summary>
		/// Two parsers are taken. jsonParserPolymorph goes to the request, data and command
		/// subsystems; jsonParser goes to UrlsLoader and, together with the other parser, to
		/// LoginSystem.
		/// </summary>
		public BackendFacade(IDeviceIdStorage deviceIdStorage, ILoginTokenStorage loginTokenStorage,
			IRequestFactory requestFactory, IJsonParser jsonParserPolymorph, IJsonParser jsonParser)
		{
			BackendTime = new BackendTime();

			_requestSystem = new RequestSystem(requestFactory);
			_apiRequestSystem = new ApiRequestSystem(requestFactory, jsonParserPolymorph);
			_initialDataLoader = new InitialDataLoader(requestFactory, jsonParserPolymorph);
			_urlsLoader = new UrlsLoader(requestFactory, jsonParser);
			_commandsSender = new CommandsSender(requestFactory, jsonParserPolymorph, BackendTime);
			_commandsReceiver = new CommandsReceiver(jsonParserPolymorph);
			// These receiver subscriptions last for the facade's lifetime, unlike the per-call
			// ones elsewhere that detach after their first callback.
			_commandsReceiver.CommandsReceived += OnCommandsReceivedHandler;
			_commandsReceiver.CommandsReceiveFailed += OnCommandsReceiveFailedHandler;
			_deviceIdStorage = deviceIdStorage;
			_loginTokenStorage = loginTokenStorage;

			_loginSystem = new LoginSystem(_deviceIdStorage, _loginTokenStorage, jsonParser, requestFactory, jsonParserPolymorph);
		}

		public event EventHandler<PlayerLoggedEventArgs> PlayerLogged;
		public event EventHandler<UrlsObtainedEventArgs> UrlsObtained;
		public event EventHandler<AllDataLoadedEventArgs> AllDataLoaded;
		public event EventHandler<DataLoadedEventArgs> DataLoaded;
		public event EventHandler<DataLoadFailedEventArgs> DataLoadFailed;
		public event EventHandler<CommandsReceivedEventArgs> CommandsReceived;
		public event EventHandler<CommandsReceiveFailedEventArgs> CommandsReceiveFailed;
		public event EventHandler<RequestRetryEventArgs> CommandsRequestRetry;
		public event EventHandler ClientVersionOutdated;

		/// <summary>
		/// Passes the frame's elapsed time to each subsystem in turn, so it must be called every
		/// frame.
		/// </summary>
		public void Update(float deltaTime)
		{
			_loginSystem.Update(deltaTime);
			_initialDataLoader.Update(deltaTime);
			_apiRequestSystem.Update(deltaTime);
			_requestSystem.Update(deltaTime);
			_urlsLoader.Update(deltaTime);
			_commandsSender.Update(deltaTime);
		}

		public void SetBackendCommandsMap(Dictionary<object, Type> commandsMapping)
		{
			_commandsReceiver.AddParseMap(commandsMapping);
		}

		/// <summary>
		/// Without a login URL from the list GetInitialUrls fetched, the failure is reported as a
		/// PlayerLogged event with WasError set, and no request is made.
		/// </summary>
		public void Login(LoginType loginType, StoreType store, string version, string identity,
			string clientIdentifier, string credentials = null, string language = null)
		{
			string url = _urlsLoader.GetUrl(Urls.login);
			if (string.IsNullOrEmpty(url))
			{
				OnPlayerLoggedHandler(this, new PlayerLoggedEventArgs {Message = "Unknown login url", WasError = true});
				return;
			}

			// Subscribed per call and removed again in the handler, so each Login call produces
			// one PlayerLogged relay.
			_loginSystem.PlayerLogged += OnPlayerLoggedHandler;
			_loginSystem.Init(url, LOGIN_REFRESH_SECONDS, LOGIN_NUMBER_OF_RETRY);
			_loginSystem.Process(new LoginInputData
			{
				LoginType = loginType,
				Identity = identity,
				Store = store,
				Version = version,
				ClientIdentifier = clientIdentifier,
				Credentials = credentials,
				Language = language
			});
		}

		/// <summary>
		/// On success, the token and player id from the response initialize every authenticated
		/// subsystem before subscribers hear of the login. This lets them send commands or load
		/// data from inside their PlayerLogged handler. Failures are relayed unchanged.
		/// </summary>
		private void OnPlayerLoggedHandler(object sender, PlayerLoggedEventArgs e)
		{
			_loginSystem.PlayerLogged -= OnPlayerLoggedHandler;

			if (!e.WasError)
			{
				LoginResponseData playerLoginInfo = e.LoginResponseData;
				string authenticationToken = playerLoginInfo.AuthenticationToken;

				InitCommandsSender(authenticationToken, playerLoginInfo.PlayerId, COMMANDS_COLLECTION_SIZE, COMMANDS_AUTO_SEND_SECONDS,
					COMMANDS_REFRESH_SECONDS, COMMANDS_NUMBER_OF_RETRY);
				_initialDataLoader.Init(authenticationToken, playerLoginInfo.PlayerId, playerLoginInfo.InitialDataUrls);

				var commandProcessingUrl = _urlsLoader.GetUrl(Urls.command_processing);
				var apiUrl = _urlsLoader.GetUrl(Urls.api);
				_apiRequestSystem.Init(apiUrl, commandProcessingUrl, authenticationToken,
					playerLoginInfo.PlayerId);
				_requestSystem.Init(authenticationToken, playerLoginInfo.PlayerId);
				BackendTime.SyncTime(e.BackendTime);
			}

			PlayerLogged?.Invoke(this, e);
		}

		public void GetInitialUrls(string apiUrl, StoreType store, string clientVersion, string clientIdentifier = null)
		{
			_urlsLoader.UrlsObtained += OnUrlsObtainedHandler;
			_urlsLoader.GetUrls(apiUrl, store, clientVersion, clientIdentifier);
		}

		public string GetUrl(Urls url)
		{
			return _urlsLoader.GetUrl(url);
		}

		public string GetUrl(string url)
		{
			return _urlsLoader.GetUrl(url);
		}

		/// <summary>
		/// Time is synced only on success, but the event is withheld only for an outdated client
		/// version. A failed response with any other error code still reaches UrlsObtained.
		/// </summary>
		private void OnUrlsObtainedHandler(object sender, UrlsObtainedEventArgs e)
		{
			_urlsLoader.UrlsObtained -= OnUrlsObtainedHandler;

			if (e.Success)
			{
				BackendTime.SyncTime(e.BackendTime);
			}

			if (CheckErrorCode(e.Error))
			{
				UrlsObtained?.Invoke(this, e);
			}
		}

		/// <summary>
		/// Returns false when the code is Version_Outdated, after stopping the command sender and
		/// raising ClientVersionOutdated. Returns true for every other code, which lets the caller
		/// raise its normal event.
		/// </summary>
		private bool CheckErrorCode(ErrorData error)
		{
			if (error.Code == (long) ErrorCodes.Version_Outdated)
			{
				_commandsSender.Stop();
				ClientVersionOutdated?.Invoke(this, EventArgs.Empty);
				return false;
			}

			return true;
		}

		private void InitCommandsSender(string authenticationToken, string playerId, int collectionSize,
			float autoSendSeconds, float refreshTimeSeconds, int numberOfRetry)
		{
			var url = _urlsLoader.GetUrl(Urls.command_processing_collection);
			_commandsSender.ResponseReceivedEvent += OnCommandsSenderReceivedHandler;
			_commandsSender.RequestRetryEvent += OnCommandsRequestRetryHandler;
			_commandsSender.Init(url, playerId, authenticationToken, collectionSize, autoSendSeconds, refreshTimeSeconds, numberOfRetry);
		}

		private void OnCommandsRequestRetryHandler(object sender, RequestRetryEventArgs e)
		{
			CommandsRequestRetry?.Invoke(this, e);
		}

		/// <summary>
		/// Command responses flow from the sender to the facade and then to the receiver. The
		/// receiver parses them with the map from SetBackendCommandsMap and answers through
		/// CommandsReceived or CommandsReceiveFailed.
		/// </summary>
		private void OnCommandsSenderReceivedHandler(object sender, CommandsResponseReceivedEventArgs e)
		{
			if (CheckErrorCode(e.Response.Error))
			{
				_commandsReceiver.OnCommandsReceivedHandler(sender, e);
			}
		}

		/// <summary>
		/// Overwrites the command's Time with the backend-synced time before queuing it; sendAsap
		/// is passed on to the sender.
		/// </summary>
		public void SendCommand(CommandData commandData, bool sendAsap = false)
		{
			commandData.Time = BackendTime.GetTime();
			_commandsSender.AddCommand(commandData, sendAsap);
		}

		public bool IsCommandsCollectionEmpty()
		{
			return _commandsSender.IsCommandsCollectionEmpty();
		}

		/// <summary>
		/// The three handlers are detached on AllDataLoaded or DataLoadFailed. Each Load therefore
		/// relays its DataLoaded events and at most one closing event.
		/// </summary>
		public void LoadInitialData()
		{
			_initialDataLoader.DataLoaded += OnDataLoadedHandler;
			_initialDataLoader.AllDataLoaded += OnAllLoadedHandler;
			_initialDataLoader.DataLoadFailed += OnDataLoadFailedHandler;
			_initialDataLoader.Load();
		}

		private void OnDataLoadedHandler(object sender, DataLoadedEventArgs e)
		{
			DataLoaded?.Invoke(this, e);
		}

		private void OnAllLoadedHandler(object sender, AllDataLoadedEventArgs e)
		{
			_initialDataLoader.DataLoaded -= OnDataLoadedHandler;
			_initialDataLoader.AllDataLoaded -= OnAllLoadedHandler;
			_initialDataLoader.DataLoadFailed -= OnDataLoadFailedHandler;
			AllDataLoaded?.Invoke(this, e);
		}

		private void OnDataLoadFailedHandler(object sender, DataLoadFailedEventArgs e)
		{
			_initialDataLoader.DataLoaded -= OnDataLoadedHandler;
			_initialDataLoader.AllDataLoaded -= OnAllLoadedHandler;
			_initialDataLoader.DataLoadFailed -= OnDataLoadFailedHandler;
			if (CheckErrorCode(e.Error))
			{
				DataLoadFailed?.Invoke(this, e);
			}
		}

		public void SendApiGetRequest(string getId, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler)
		{
			_apiRequestSystem.SendGetRequest(getId, onRequestRespondedHandler);
		}

		public void SendApiPostCommand(IPostCommandInputData inputData, EventHandler<PostCommandRespondedEventArgs> onPostCommandRespondedHandler = null)
		{
			_apiRequestSystem.SendPostCommand(inputData, onPostCommandRespondedHandler);
		}

		/// <summary>
		/// Unlike SendApiGetRequest, which goes through ApiRequestSystem with an id, this takes a
		/// full URL.
		/// </summary>
		public void SendGetRequest(string url, EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler)
		{
			_requestSystem.SendGetRequest(url, onRequestRespondedHandler);
		}

		public void SendPostRequest(RequestData inputData, EventHandler<RequestRespondedEventArgs> onPostCommandRespondedHandler = null)
		{
			_requestSystem.SendPostRequest(inputData, onPostCommandRespondedHandler);
		}

		private void OnCommandsReceivedHandler(object sender, CommandsReceivedEventArgs e)
		{
			BackendTime.SyncTime(e.BackendTime);
			CommandsReceived?.Invoke(this, e);
		}

		/// <summary>
		/// A receive failure stops command sending after subscribers have been told.
		/// </summary>
		private void OnCommandsReceiveFailedHandler(object sender, CommandsReceiveFailedEventArgs e)
		{
			CommandsReceiveFailed?.Invoke(this, e);
			_commandsSender.Stop();
		}

		public DateTime GetTime()
		{
			return BackendTime.GetTime();
		}

		public void Dispose()
		{
			_initialDataLoader.Dispose();
			_urlsLoader.Dispose();
			_loginSystem.Dispose();
			_apiRequestSystem.Dispose();
			_requestSystem.Dispose();
			_commandsReceiver.Dispose();
			_commandsSender.Dispose();
		}
	}
}
