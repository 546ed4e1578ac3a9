/*
 * Builds the JSON body of a login POST. LoginData holds the login fields, with the store, client
 * version and client identifier nested in ExtrasData.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class LoginData
    {
        public string LoginType;
        public string Identity;
        public string Credentials;
        public string Language;
        public ExtrasData Extras;
    }
    
    public class LoginRequestData : RequestData
    {
        private readonly IJsonParser _jsonParser;
        
        public LoginRequestData(string url, IJsonParser jsonParser) : base(url)
        {
            _jsonParser = jsonParser;
            RequestType = RequestType.POST;
        }

        public void Init(string loginType, string identity, StoreType store, string clientVersion, string clientIdentifier = null, string credentials = null, string language = null)
        {
            LoginData loginData = new LoginData
            {
                LoginType = loginType,
                Identity = identity,
                Credentials = credentials,
                Language = language,
                Extras = new ExtrasData
                {
                    ClientIdentifier = clientIdentifier,
                    ClientVersion = clientVersion,
                    Store = store.ToString()
                }
            };
            // The body is serialized once when Init runs, so Init must be called again for changed
            // values. The store enum is sent by its name.
            DataJson = _jsonParser.SerializeObject(loginData);
        }
    }
}
