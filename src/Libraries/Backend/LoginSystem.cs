/*
 * Logs a player in with one POST and reports the result through PlayerLogged. Process picks the
 * identity: a stored login token wins over the requested login type, and guest logins use the
 * stored device id. The response handler saves the returned device id and login token on success,
 * expires the stored token and starts over on error code 2, resends on error code 1, and otherwise
 * raises PlayerLogged with the error. Update must be called each tick to drive the current sender.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    public class PlayerLoggedEventArgs : EventArgs
    {
        public bool WasError;
        public long ErrorCode;
        public LoginResponseData LoginResponseData;
        public string Message;
        public string Hash;
        public DateTime BackendTime;
    }

    public class LoginSystem
    {
        public event EventHandler<PlayerLoggedEventArgs> PlayerLogged;
        
        private string _apiUrl;
        private float _refreshSeconds;
        private int _numberOfRetry;
        
        private RequestSender _requestSender;

        private readonly IJsonParser _jsonParser;
        private readonly IJsonParser _jsonParserPolymorph;
        private readonly IRequestFactory _requestFactory;
        private readonly IDeviceIdStorage _deviceIdStorage;
        private readonly ILoginTokenStorage _loginTokenStorage;
        
        private LoginInputData _loginInputData;
        private LoginRequestData _loginRequestData;
        
        public LoginSystem(IDeviceIdStorage deviceIdStorage, ILoginTokenStorage loginTokenStorage,
            IJsonParser jsonParser, IRequestFactory requestFactory, IJsonParser jsonParserPolymorph)
        {
            _deviceIdStorage = deviceIdStorage;
            _loginTokenStorage = loginTokenStorage;
            _jsonParser = jsonParser;
            _requestFactory = requestFactory;
            _jsonParserPolymorph = jsonParserPolymorph;
        }

        public void Init(string apiUrl, float refreshSeconds, int numberOfRetry)
        {
            _apiUrl = apiUrl;
            _refreshSeconds = refreshSeconds;
            _numberOfRetry = numberOfRetry;
        }

        public void Process(LoginInputData loginInputData)
        {
            _loginInputData = loginInputData;
            _loginRequestData = new LoginRequestData(_apiUrl, _jsonParser);
            // A new sender is made for every Process call, so the restart for code 2 does not
            // reuse the old one.
            _requestSender = new RequestSender(_requestFactory, _refreshSeconds, _numberOfRetry);
            
            string identity = _loginInputData.Identity;
            string loginType = _loginInputData.LoginType.ToString();
            string loginToken = _loginTokenStorage.GetLoginToken();
            // Example: a stored token with a requested guest login sends login type login_token
            // with the token as identity. With no token, a guest login sends the stored device id,
            // and any other type sends the given identity.
            if (!string.IsNullOrEmpty(loginToken))
            {
                loginType = LoginType.login_token.ToString();
                identity = loginToken;
            }
            else if (loginType == LoginType.guest.ToString())
            {
                identity = _deviceIdStorage.GetDeviceId();
            } 
            
            _loginRequestData.Init(loginType, identity, _loginInputData.Store, _loginInputData.Version, _loginInputData.ClientIdentifier, _loginInputData.Credentials, _loginInputData.Language);
            _requestSender.SendRequest(_loginRequestData, OnRequestRespondedHandler);
        }
        
        private void OnRequestRespondedHandler(object sender, RequestRespondedEventArgs e)
        {
            LoginResponse response = null;
            
            // Only 200 and 500 bodies are parsed. Any other code, or a body that fails to parse,
            // leaves response null and produces an error event with code 0 and an empty message.
            if (e.ResponseCode == 200 || e.ResponseCode == 500)
            {
                try
                {
                    response = _jsonParserPolymorph.DeserializeObject<LoginResponse>(e.ResponseData);
                }
                catch (Exception)
                {
                    response = null;
                }
            }
            
            bool wasError = true;
            LoginResponseData responseData = null;
            string errorMessage = string.Empty;
            // Local UTC time is reported unless a successful response supplies the backend's time.
            DateTime backendTime = DateTime.UtcNow;
            long errorCode = 0;
            string errorHash = string.Empty;
            
            if (response != null)
            {
                if (response.Success)
                {
                    responseData = response.Data;
                    backendTime = response.Time;
                    if (!String.IsNullOrEmpty(responseData.DeviceId))
                    {
                        _deviceIdStorage.SaveDeviceId(responseData.DeviceId);
                    }
                    // The returned login token is saved whatever its value, unlike the device id,
                    // which is saved only when non-empty.
                    _loginTokenStorage.SaveLoginToken(responseData.LoginToken);
                    wasError = false;
                }
                else
                {
                    // The message joins the transport error text and the server's message with a
                    // space.
                    errorMessage = e.Error + " " + response.Error.Message;
                    errorCode = response.Error.Code;
                    errorHash = response.Error.Hash;
                }
            }
            
            if (wasError)
            {
                if (errorCode == 2)
                {
                    // Code 2: the stored token is expired, and Process rebuilds the request and a
                    // new sender from the same input. No event is raised for the rejected attempt.
                    _loginTokenStorage.ExpireLoginToken();
                    _requestSender = null;
                    Process(_loginInputData);
                    return;
                }

                if (errorCode == 1)
                {
                    // Code 1: the same request is resent on the current sender and its send time
                    // reset, again without raising an event.
                    _requestSender.SendRequest(_loginRequestData, OnRequestRespondedHandler);
                    _requestSender.ResetSendTime();
                    return;
                }
                else
                {
                    // Dropping the sender makes Update do nothing until the next Process call.
                    _requestSender = null;
                }
            }
            
            PlayerLogged?.Invoke(this, new PlayerLoggedEventArgs { WasError = wasError, ErrorCode = errorCode, LoginResponseData = responseData, Message = errorMessage, Hash = errorHash, BackendTime = backendTime});
        }

        public void Update(float deltaTime)
        {
            _requestSender?.Update(deltaTime);
        }
        
        public void Dispose()
        {
            _requestSender?.Dispose();
            if (PlayerLogged != null)
            {
                foreach (EventHandler<PlayerLoggedEventArgs> e in PlayerLogged.GetInvocationList())
                {
                    PlayerLogged -= e;
                }
            }
        }
    }
}
